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
        private INomreSevice _nomreSevice = new NomreService();
        int _cid;
        int _rid;
        int _type;
        public RegStudentsItemsPage(int cid, int type=0)
        {
            _cid = cid;
            _type = type;
            InitializeComponent();

            try
            {
                // The message callback reads `viewModel.PId` and `PName` when it runs, so it
                // targets whichever student the view model holds at that moment.
                BindingContext = viewModel = new RegStudentsViewModel(cid, "", async () =>
                {
                    await Navigation.PushAsync(new MessagePage(Settings.Id, AcademyEnum.PersonType.Teacher, viewModel.PId, AcademyEnum.PersonType.Student, viewModel.PName));
                });
            }
            catch (Exception wx) { }

            SetPickers();
        }
        async void SetPickers()
        {
            // `_nomreTypeList` indexes line up with picker items because both are filled in the
            // same order. Grade registration relies on that to map the selected index back to a
            // type value.
            _nomreTypeList = new TeacherService().GetNomreType();
            NomreTypePicker.Items.Clear();

            // loop through nomre types to add to Picker
            for (int i = 0; i < _nomreTypeList.Count; i++)
            {
                NomreTypePicker.Items.Add(_nomreTypeList[i].name);
            }

            // Index 0 throws if the type list is empty, since the picker then has no items.
            NomreTypePicker.SelectedIndex = 0;
        }
        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
        List<TbNomre> _nomreTypeList;
        private async void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item1 = e.Item as Student;
            if (item1 == null)
                return;

            if (_type == 1)
            {
                NomreView.IsVisible = true;
                // `_rid` keeps the tapped student for `BtnRegNomre_OnClicked`. It stays set after
                // the form closes, so the next grade goes to the last student tapped in grade
                // mode.
                _rid = item1.Id;
                lblStudentName.Text = $"نمره دادن به  {item1.Fullname}"; 
                // Returning here leaves the tapped row selected. Only the navigation path clears
                // the selection.
                return;
            }
             

            await Navigation.PushAsync(new RegStudentsCheckInOutPage1(item1.Id));
            // Clearing the selection lets the same student be tapped again.
            ItemListview1.SelectedItem = null;
        }

        private async void Btnsearch1_OnClicked(object sender, EventArgs e)
        {
            viewModel.Key = txtkey.Text;
            // Service type 3 loads the list with the change-class page type. Every other type
            // loads it with the change-room page type.
            if (SettingsKeys.PClassServiceType == 3)//Course
            {
                viewModel.Type = Convert.ToInt16(PageType.StudentsToChangeClass);
            }
            else
            {
                viewModel.Type = Convert.ToInt16(PageType.StudentsToChangeRoom);
            }
            await viewModel.ExecuteLoadItemsCommand();
            searchLayout.IsVisible = false;
        }

        private async void Btnclosesearch_OnClicked(object sender, EventArgs e)
        {
            searchLayout.IsVisible = false;
            txtkey.Text = "";
            viewModel.Key = "";
            await viewModel.ExecuteLoadItemsCommand();
        }
        private async void BtnSearch_OnClicked(object sender, EventArgs e)
        {
            try
            {
                searchLayout.IsVisible = true;
                // Shrinking to half size in 1 ms and then growing over 200 ms gives a pop-in
                // effect.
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
                // Characters are normalised before `Convert.ToInt16`. Text that still isn't a
                // whole number in the Int16 range throws, and the error is shown through
                // `MessageView1`.
                txtNomre.Text = AcademyLibrary.Helper.Funcs.FixPersianChars(txtNomre.Text);
                var nomreModel = new NomreModel(_cid, _rid, SettingsKeys.PlId, SettingsKeys.PlId, Convert.ToInt16(txtNomre.Text), _nomreTypeList[NomreTypePicker.SelectedIndex].value);
                await _nomreSevice.Add(nomreModel);
            }
            catch (Exception exception)
            {
                MessageView1.SetMessage<ApiResultException>(exception);
                return;
            }
            NomreView.IsVisible = false;
            MessageView1.SetMessage("نمره مورد نظر با موفقیت ثبت شد.");
        }

       private async void MenuItem_OnClicked(object sender, System.EventArgs e)
        {
            var item = (MenuItem)sender;

            if (item == null)
                return;

            try
            {
                // The cast expects the menu item's `CommandParameter` to be an int grade id.
                var nId = (int)item.CommandParameter;
                await new NomreService().Remove(nId);
            }
            catch (Exception exception)
            {
                MessageView1.SetMessage<ApiResultException>(exception);
                return;
            }

            MessageView1.SetMessage(AcademyEnum.SystemMessageType.Successful, "حذف نمره مورد نظر انجام شد.", null, "باشه");
        }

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
