/*
 * Shows one conversation between the signed-in person (_id, _type) and another person
 * (_conversationPId, _conversationPersonType), bound to a MessagesViewModel built from those four
 * values. The list is refreshed by building a new view model through BindContext after each
 * successful send or delete. Sending runs from a tap gesture on the send button. It checks the
 * text and the connection, fills a TbMessages whose sender and receiver id fields depend on the
 * two person types, and calls SendMessage. Failures appear in the MessageView1 overlay,
 * Loadingview marks work in progress, and the back button closes these overlays before it
 * navigates.
 */
using System;
using System.Threading.Tasks;
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using static AcademyMobileApp.Models.AcademyEnum;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyMobileApp.ViewModels;
using Plugin.Connectivity;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePage : ContentPage
    {
        /// <summary>
        /// Each page creates its own MessageService, which is used for both sending and deleting.
        /// </summary>
        public IMessageService _dataService = new MessageService();
        /// <summary>
        /// Replaced, never updated, on every successful BindContext call.
        /// </summary>
        MessagesViewModel viewModel;
        /// <summary>
        /// _id and _type describe the signed-in side; the two conversation fields below describe
        /// the other side. The pair of types picks which Maker and Receiver fields a sent message
        /// gets.
        /// </summary>
        private int _id;
        private PersonType _type;
        private PersonType _conversationPersonType;
        private int _conversationPId;
        /// <summary>
        /// Set while a send runs, so a second tap on the send button does not post the same text
        /// again.
        /// </summary>
        private bool _sending;
        /// <summary>
        /// InitializeComponent must run first because the later lines use btnLogo and sendbtn from
        /// the XAML. The title is the other person's name and is empty when none is given.
        /// </summary>
        public MessagePage(int id, PersonType type, int conversationPid,PersonType conversationPersonType , string conversationPName = "")
        {
            InitializeComponent();
            _id = id;
            _conversationPersonType = conversationPersonType;
            _conversationPId = conversationPid;
            _type = type;
            Title = conversationPName;
            
            
            
            btnLogo.IconImageSource =Settings.Logo;
            

            // Binding happens before the gesture is wired, so the list loads before any send is
            // possible.
            BindContext(id, type, conversationPid, conversationPersonType);
            tap();
        }



        private async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Rebuilding the view model is how this page reloads the message list. If the constructor
        /// throws, neither BindingContext nor viewModel is assigned, so the previous list stays on
        /// screen.
        /// </summary>
        void BindContext(int id, PersonType type, int conversationPid, PersonType conversationPersonType)
        {
            try
            {
                this.BindingContext = viewModel = new MessagesViewModel(id, type, conversationPid, conversationPersonType);
            }
            catch
            {
                
            }
            
        }

        private void ItemListview1_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            
            
        }

        /// <summary>
        /// Called once from the constructor. A second call would add another recognizer, and each
        /// tap would then run the send logic twice.
        /// </summary>
        void tap()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += async(s, e) =>
            {
                // The flag is set before the animation awaits, so taps during the roughly 250 ms
                // press effect are also ignored.
                if (_sending)
                    return;
                _sending = true;
                // The button scales up over 100 ms, holds for 100 ms and returns over 50 ms. Only
                // then does the send start.
                await sendbtn.ScaleTo(1.1, 100, Easing.CubicIn);
                await Task.Delay(100);
                await sendbtn.ScaleTo(1, 50, Easing.CubicOut);
                try
                {
                    
                    try
                    {
                        // Empty text skips everything. Loadingview is hidden below, though it was
                        // never shown, and finally clears the flag.
                        if (!String.IsNullOrEmpty(txtmessage.Text))
                        {

                            // This return happens before Loadingview is shown, so nothing needs
                            // hiding. The finally block still resets _sending.
                            if (!CrossConnectivity.Current.IsConnected)
                            {
                                MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                                MessageView1.Icon = "\uF1EB";
                                MessageView1.IconColor = Color.OrangeRed;
                                MessageView1.IsVisible = true;
                                return;
                            }
                            // Only one of the four type checks below can match. If either type is
                            // neither Student nor Teacher, no branch runs and nothing is sent.
                            TbMessages message = new TbMessages();
                            Loadingview.IsVisible = true;
                            // Student to student: both ids go in the S-prefixed fields, and IsSeen
                            // starts at 0.
                            if (_type == PersonType.Student && _conversationPersonType == PersonType.Student)
                            {
                                message.SIdMaker = _id;
                                message.IsSeen = 0;
                                message.Date = ConvertDate.MiladiToShamsi(DateTime.Now);
                                message.MsgText = txtmessage.Text;
                                message.SIdReceiver = _conversationPId;
                                message.Time = DateTime.Now.ToShortTimeString();

                                // On success the list reloads before the box is cleared. On
                                // failure the text stays in the box so the user can tap again.
                                if (await _dataService.SendMessage(message))
                                {
                                    BindContext(_id, _type, _conversationPId, _conversationPersonType);
                                    txtmessage.Text = string.Empty;
                                }
                                else
                                {
                                    MessageView1.MessageText = "خطا در ارسال پیام !!!";
                                    MessageView1.Icon = "\uE827";
                                    MessageView1.IconColor = Color.OrangeRed;
                                    MessageView1.IsVisible = true;
                                }
                            }

                            // Student to teacher: the sender stays in SIdMaker, but the receiver
                            // goes in TIdReceiver.
                            if (_type == PersonType.Student && _conversationPersonType == PersonType.Teacher)
                            {
                                message.SIdMaker = _id;
                                message.IsSeen = 0;
                                message.Date = ConvertDate.MiladiToShamsi(DateTime.Now);
                                message.MsgText = txtmessage.Text;
                                message.TIdReceiver = _conversationPId;
                                message.Time = DateTime.Now.ToShortTimeString();

                                if (await _dataService.SendMessage(message))
                                {
                                    BindContext(_id, _type, _conversationPId, _conversationPersonType);
                                    txtmessage.Text = string.Empty;
                                }
                                else
                                {
                                    MessageView1.MessageText = "خطا در ارسال پیام !!!";
                                    MessageView1.Icon = "\uE827";
                                    MessageView1.IconColor = Color.OrangeRed;
                                    MessageView1.IsVisible = true;
                                }

                            }


                            // Teacher to teacher: both ids go in the T-prefixed fields.
                            if (_type == PersonType.Teacher && _conversationPersonType == PersonType.Teacher)
                            {
                                message.TIdMaker = _id;
                                message.IsSeen = 0;
                                message.Date = ConvertDate.MiladiToShamsi(DateTime.Now);
                                message.MsgText = txtmessage.Text;
                                message.TIdReceiver = _conversationPId;
                                message.Time = DateTime.Now.ToShortTimeString();
                                if (await _dataService.SendMessage(message))
                                {
                                    BindContext(_id, _type, _conversationPId, _conversationPersonType);
                                    txtmessage.Text = string.Empty;
                                }
                                else
                                {
                                    MessageView1.MessageText = "خطا در ارسال پیام !!!";
                                    MessageView1.Icon = "\uE827";
                                    MessageView1.IconColor = Color.OrangeRed;
                                    MessageView1.IsVisible = true;
                                }
                            }
                            // Teacher to student: the sender goes in TIdMaker and the receiver in
                            // SIdReceiver.
                            if (_type == PersonType.Teacher && _conversationPersonType == PersonType.Student)
                            {
                                message.TIdMaker = _id;
                                message.IsSeen = 0;
                                message.Date = ConvertDate.MiladiToShamsi(DateTime.Now);
                                message.MsgText = txtmessage.Text;
                                message.SIdReceiver = _conversationPId;
                                message.Time = DateTime.Now.ToShortTimeString();

                                if (await _dataService.SendMessage(message))
                                {
                                    BindContext(_id, _type, _conversationPId, _conversationPersonType);
                                    txtmessage.Text = string.Empty;
                                }
                                else
                                {
                                    MessageView1.MessageText = "خطا در ارسال پیام !!!";
                                    MessageView1.Icon = "\uE827";
                                    MessageView1.IconColor = Color.OrangeRed;
                                    MessageView1.IsVisible = true;
                                }
                            }
                        }
                        // Reached after a successful send, a refused send or empty text, so the
                        // loading view closes on each of these paths.
                        Loadingview.IsVisible = false;
                    }
                    catch
                    {
                        // Any exception from building, sending or rebinding hides the loading view
                        // and shows the same send error that a false result from SendMessage
                        // gives.
                        Loadingview.IsVisible = false;
                        MessageView1.MessageText = "خطا در ارسال پیام !!!";
                        MessageView1.Icon = "\uE827";
                        MessageView1.IconColor = Color.OrangeRed;
                        MessageView1.IsVisible = true;
                    }


                }
                catch (Exception)
                {

                }
                finally
                {
                    // Runs on every path, including the early return for no connection, so the
                    // button never stays locked.
                    _sending = false;
                }
            };
            sendbtn.GestureRecognizers.Add(tap);

        }



        /// <summary>
        /// Handles the delete menu item. The connection is checked before the confirmation dialog,
        /// so the user is not asked to confirm a delete that cannot be sent.
        /// </summary>
        private async void Delete_Clicked(object sender, EventArgs e)
        {
            try
            {

                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                    return;
                }

                // DisplayAlert returns true only for the accept button, so cancelling the dialog
                // returns without any change.
                if (!await DisplayAlert("", "از حذف این پیام مطمئن هستید؟", "بله", "خیر")) return;
                // The sender must be the MenuItem whose BindingContext is the message of the row
                // it belongs to.
                if (!(sender is MenuItem menuItem)) return;
                var msg = menuItem.BindingContext as TbMessages;

                Loadingview.IsVisible = true;
                // msg.Sent tells the service which side of the conversation the message belongs
                // to. If the menu item's context is not a TbMessages, msg is null and this line
                // throws. The catch then hides the loading view and shows the failure.
                await _dataService.DeleteMessage(msg.MsgId, _type, msg.Sent);

                // The loading view is hidden before the rebind, and the list then reloads without
                // the deleted message.
                Loadingview.IsVisible = false;
                BindContext(_id, _type, _conversationPId, _conversationPersonType);

            }
            catch
            {
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در حذف پیام !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }

        }




        /// <summary>
        /// Each press of back closes one overlay: first the error view, then the loading view.
        /// Returning true consumes the press. Only when neither is visible does the page navigate
        /// back.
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

            base.OnBackButtonPressed();
            return false;
        }

        /// <summary>
        /// Replaces the whole MainPage instead of popping this page, so the current navigation
        /// stack is dropped. Any exception is swallowed and the page stays as it is.
        /// </summary>
        private void MenuItem_OnClicked(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new MainPage();
            }
            catch
            {
                
            }
        }
    }
}
