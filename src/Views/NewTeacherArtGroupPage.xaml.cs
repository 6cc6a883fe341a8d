/*
 * Collects a title and a course for an article group and sends it to the article service, creating
 * a new group or updating an existing one depending on the page mode. The constructor stores the
 * mode, callback and existing category, fills the form through SetPage and wires a tap on the
 * course field. Tapping that field reveals the course list, whose selection sets both the course
 * id and the shown course name. Submitting checks the form and connectivity, calls the service and
 * reports the result in MessageView1, and the back button closes these overlays before leaving the
 * page.
 */
using System;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using static AcademyMobileApp.Models.AcademyEnum;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewTeacherArtGroupPage : ContentPage
    {
        FileData filedata;
        /// <summary>
        /// Created directly by the page, so every instance talks to its own service object.
        /// </summary>
        private IArtService _artService = new ArtService();
        /// <summary>
        /// Course id of the group being saved; 0 means no course chosen, and submit refuses to
        /// proceed while it is 0.
        /// </summary>
        private int _cId;
        private TbTeacherArtCat tbTeacherArtCat;
        private string _artText = "";
        private PageMode _mode;
        /// <summary>
        /// Assigned only when the caller passes a category; Edit mode reads it in SetPage and again
        /// at submit for the group id.
        /// </summary>
        private TeacherArtCat _teacherArtCat;
        /// <summary>
        /// Invoked only after a successful add or edit, never on a failed or thrown save.
        /// </summary>
        private Action _callback;

        /// <summary>
        /// Page for creating or editing an article group; mode decides whether BtnSubmit_OnClicked
        /// calls AddArtGroup or EditArtGroup. In Edit mode teacherArtCat must be non-null, or
        /// SetPage throws and its empty catch leaves the form blank.
        /// </summary>
        public NewTeacherArtGroupPage(PageMode mode, TeacherArtCat teacherArtCat = null,Action callback = null)
        {
            InitializeComponent();

            btnLogo.IconImageSource = Settings.Logo;
            _mode = mode;
            _callback = callback;
            if (teacherArtCat != null)
            {
                _teacherArtCat = teacherArtCat;
            }
            // SetPage contains no await, so it finishes before the tap handler is attached.
            SetPage();

            tap();
        }

        private async void SetPage()
        {
            try
            {
                if (_mode == PageMode.New)
                {
                    tbTeacherArtCat = new TbTeacherArtCat();
                }
                else
                {
                    // Edit mode copies the existing id, course and name so the form starts with
                    // the current values.
                    tbTeacherArtCat = new TbTeacherArtCat();
                    tbTeacherArtCat.TArtCatId = _teacherArtCat.TArtCatId;
                    tbTeacherArtCat.CId = _teacherArtCat.CId;
                    tbTeacherArtCat.TArtCatName = _teacherArtCat.TArtCatName;
                    txtGroup.Text = _teacherArtCat.CourseName;
                    // A group with no course leaves _cId at 0, so a course must be picked before
                    // saving.
                    _cId = _teacherArtCat.CId ?? 0;
                    txtTitle.Text = _teacherArtCat.TArtCatName;
                    GetData();
                }

                CourseView.BindingContext = new CourseItemsViewModel(-1, "", Settings.Id, 1, 0);
            }
            catch (Exception ex)
            {
            }

        }

        private async void GetData()
        {
            
        }

        async void BtnSubmit_OnClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var teacherArtCat = new TbTeacherArtCat();

                // Checking _cId as well as the text catches a shown course name with no id behind
                // it, for example an edited group whose course id was null.
                if (string.IsNullOrEmpty(txtTitle.Text) || string.IsNullOrEmpty(txtGroup.Text) ||
                    _cId == 0)
                {
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.Icon = "\uE827";
                    MessageView1.MessageText = "اطلاعات را کامل وارد کنید!!!";
                    MessageView1.IsVisible = true;
                    return;
                }


                // Runs after validation, so an incomplete form is reported before a missing
                // connection.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }

                // Built fresh from the form fields rather than from tbTeacherArtCat; in New mode
                // TArtCatId stays at its default.
                teacherArtCat.CId = _cId;
                teacherArtCat.TArtCatName = txtTitle.Text;


                // Hidden again in each branch and in the catch, so a thrown service call does not
                // leave the overlay covering the page; the catch also shows the save error.
                Loadingview.IsVisible = true;
                if (_mode == PageMode.New)
                {
                    var added = await _artService.AddArtGroup(teacherArtCat);
                    Loadingview.IsVisible = false;
                    if (added)
                    {

                        MessageView1.IconColor = Color.Green;
                        MessageView1.Icon = "\uE80E";
                        MessageView1.MessageText = "گروه مقاله با موفقیت ثبت شد.";
                        _callback?.Invoke();
                    }
                    else
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "خطا در ثبت گروه مقاله !!!";
                    }
                }
                else
                {
                    // Carrying the existing group id is what makes the service update that group
                    // instead of adding one.
                    teacherArtCat.TArtCatId = _teacherArtCat.TArtCatId;
                    
                    var edited = await _artService.EditArtGroup(teacherArtCat);
                    Loadingview.IsVisible = false;
                    if (edited)
                    {
                        MessageView1.IconColor = Color.Green;
                        MessageView1.Icon = "\uE80E";
                        MessageView1.MessageText = "گروه مقاله با موفقیت ثبت شد.";
                        _callback?.Invoke();
                    }
                    else
                    {
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.Icon = "\uE827";
                        MessageView1.MessageText = "خطا در ثبت گروه مقاله !!!";
                    }
                }
                // Shown for success and failure alike, after the branch has set the icon, color
                // and text.
                MessageView1.IsVisible = true;


            }
            catch (Exception ex)
            {
                Loadingview.IsVisible = false;
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.Icon = "\uE827";
                MessageView1.MessageText = "خطا در ثبت گروه مقاله !!!";
                MessageView1.IsVisible = true;
            }

        }

        private void tap()
        {
            TapGestureRecognizer tapGestureRecognizerCourse = new TapGestureRecognizer();
            // Only reveals the list; the chosen course is applied in
            // CourseListview1_OnItemSelected.
            tapGestureRecognizerCourse.Tapped += async (s, e) =>
            {
                try
                {
                    CourseView.IsVisible = true;
                }
                catch (Exception ex)
                {
                }
            };
            txtGroup.GestureRecognizers.Add(tapGestureRecognizerCourse);
        }

        protected override bool OnBackButtonPressed()
        {
            // Each open overlay takes one back press: the message closes first, then the course
            // list, and returning true keeps the page open.
            if (MessageView1.IsVisible)
            {
                MessageView1.IsVisible = false;
                return true;
            }
            else if (CourseView.IsVisible)
            {
                CourseView.IsVisible = false;
                return true;
            }
            else
            {
                // With nothing open, returning false lets the platform handle back as usual.
                base.OnBackButtonPressed();
                return false;
            }
        }

        void CourseListview1_OnItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            try
            {
                // A cleared selection or a course with a null CId throws here; the empty catch
                // then leaves _cId and the course text unchanged and the list open.
                var selectedItem = (ShortRegInfo) e.SelectedItem;
                _cId = selectedItem.CId.Value;
                txtGroup.Text = selectedItem.CrName;
                CourseView.IsVisible = false;
                
            }
            catch
            {
            }
            

        }

        void MenuItem_OnClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Replaces the application's root page, discarding this page and its navigation
                // stack.
                Application.Current.MainPage = new MainPage();

            }
            catch
            {
            }
        }

    }
}
