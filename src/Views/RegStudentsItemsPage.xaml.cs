/*
 * Shows the students for the id passed in and lets a teacher record or delete Nomre entries for
 * them. The constructor sets both list templates and builds the view model, whose callback opens a
 * MessagePage addressed to the view model's current PId and PName. SetPickers then fills the type
 * picker in the background. Registering and deleting each report their outcome through
 * MessageView1. The back button closes that overlay, Loadingview and NomreView before it leaves
 * the page.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [DesignTimeVisible(false)]
    public partial class RegStudentsItemsPage : ContentPage
    {
        RegStudentsViewModel viewModel;
        private IStudentService _studentService = new StudentService();
        private INomreService _nomreService = new NomreService();
        /// <summary>
        /// _cid and _type come from the constructor, and _rid is sent as RId on every registered
        /// Nomre.
        /// </summary>
        int _cid;
        int _rid;
        int _type;
        public RegStudentsItemsPage(int cid, int type=0)
        {
            _cid = cid;
            _type = type;
            InitializeComponent();
            ItemListview1.ItemTemplate = new DataTemplate(CreateStudentCell);
            NomreListview1.ItemTemplate = CreateGradeItemTemplate();

            try
            {
                // The lambda reads viewModel only when it runs, which is after this assignment, so
                // the captured field is already set.
                BindingContext = viewModel = new RegStudentsViewModel(cid, "", async () =>
                {
                    await Navigation.PushAsync(new MessagePage(Settings.Id, AcademyEnum.PersonType.Teacher, viewModel.PId, AcademyEnum.PersonType.Student, viewModel.PName));
                });
            }
            catch (Exception wx) { }

            SetPickers();
        }
        /// <summary>
        /// Runs as async void, so the constructor returns before the picker fills. Any failure
        /// leaves the picker empty and _nomreTypeList unchanged.
        /// </summary>
        async void SetPickers()
        {
            try
            {
            _nomreTypeList = await _nomreService.GetNomreType();
            NomreTypePicker.Items.Clear();

            // loop through nomre types to add to Picker
            for (int i = 0; i < _nomreTypeList.Count; i++)
            {
                // Items go in list order, so a picker index is also an index into _nomreTypeList.
                NomreTypePicker.Items.Add(_nomreTypeList[i].NName);
            }

            NomreTypePicker.SelectedIndex = 0;
            }
            catch
            {
            }
        }
        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
        List<TbNomre> _nomreTypeList;

        private async void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                searchLayout.IsVisible = true;
                // Scales to 0.5 over 1 ms, pauses, then grows to full size over 200 ms, which
                // gives the layout a pop-in effect.
                await searchLayout.ScaleTo(0.5, 1, Easing.CubicIn);
                await Task.Delay(100);
                await searchLayout.ScaleTo(1.0, 200, Easing.CubicOut);
            }
            catch { }

        }

        private async void BtnRegNomre_OnClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtNomre.Text))
            {
                await DisplayAlert("خطا", "نمره مورد نظر را وارد نمایید", "متوجه شدم");
                return;
            }
            try
            {
                // ReplaceCharacter.Replace runs before parsing, and its output is written back to
                // the field the user sees.
                txtNomre.Text = ReplaceCharacter.Replace(txtNomre.Text);
                // Convert.ToInt16 takes only whole numbers within the short range, and the round
                // trip through ToString strips leading zeros, so "007" is stored as "7".
                // Non-numeric text, an out-of-range value, a missing type list or a SelectedIndex
                // of -1 throws here and ends up in the error branch.
                var nomreModel = new TbRegNomre { RId = _rid, NId = _nomreTypeList[NomreTypePicker.SelectedIndex].NId, RnNomre = Convert.ToInt16(txtNomre.Text).ToString(), AdId = 4 };
                await _nomreService.PostNomre(nomreModel);
            }
            catch (Exception exception)
            {
                MessageView1.MessageText = "خطا در ثبت نمره !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }
            // NomreView stays open on failure so the entry can be corrected.
            NomreView.IsVisible = false;
            MessageView1.MessageText = "نمره مورد نظر با موفقیت ثبت شد.";
            MessageView1.Icon = "\uE80E";
            MessageView1.IconColor = Color.Green;
            MessageView1.IsVisible = true;
        }

       private async void MenuItem_OnClicked(object sender, System.EventArgs e)
        {
            var item = (MenuItem)sender;

            if (item == null)
                return;

            try
            {
                // CommandParameter must hold a boxed int. Any other value throws, and the handler
                // shows the error message.
                var nId = (int)item.CommandParameter;
                await new NomreService().DeleteNomre(nId);
            }
            catch (Exception exception)
            {
                MessageView1.MessageText = "خطا در حذف نمره !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
                return;
            }

            MessageView1.MessageText = "حذف نمره مورد نظر انجام شد.";
            MessageView1.Icon = "\uE80E";
            MessageView1.IconColor = Color.Green;
            MessageView1.IsVisible = true;
        }

        /// <summary>
        /// Each press closes only one overlay, checked in this order, and returns true to keep the
        /// page open. It returns false only when none are visible, so the default back navigation
        /// goes ahead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (MessageView1.IsVisible)
            {
                MessageView1.IsVisible = false;
                return true;
            }
            if (Loadingview.IsVisible)
            {
                Loadingview.IsVisible = false;
                return true;
            }
            if (NomreView.IsVisible)
            {
                NomreView.IsVisible = false;
                return true;
            }

            base.OnBackButtonPressed();
            return false;
        }
    }
}
