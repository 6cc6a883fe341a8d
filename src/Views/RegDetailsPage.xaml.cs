/*
 * Shows the details of one course registration held in _shortRegInfo, and loads that
 * registration's attendance and grade lists. BindData has two paths. If a saved payment result
 * exists, it passes it to RefPage and stops. Otherwise it fills the labels, picks which buttons
 * and sections show from the registration id, received fee and lock state, shows a one-time
 * payment notice driven by the pay field, and adds class day names. LoadHozoroghiab and LoadNomre
 * each check connectivity, show Loadingview while fetching through the services, then switch
 * between their list and its empty notice. All methods report status through the shared
 * MessageView1.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Views;
using Art.Model.dbContext;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AcademyMobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegDetailsPage : ContentPage
    {
        /// <summary>
        /// Shows the same failure notice BindData shows when pay is 2; only MessageView1 changes,
        /// so list and loading views keep their state.
        /// </summary>
        private void ShowPayFailedMessage()
        {
            MessageView1.IconColor = Color.OrangeRed;
            MessageView1.Icon = "\uE827";
            MessageView1.MessageText = "عملیات پرداخت ناموفق بود !!!";
            MessageView1.IsVisible = true;
        }

        /// <summary>
        /// Everything runs in one try with an empty catch, so any failure, such as a non-numeric
        /// payment result or a null _shortRegInfo, stops binding silently and leaves whatever
        /// labels were already set.
        /// </summary>
        async void BindData()
        {
            try
            {
                // A saved payment result takes precedence. The number before the first 'P' goes to
                // RefPage and nothing else is bound. For "57P..." RefPage gets 57, and a value
                // with no 'P', such as "57", also gives 57.
                if (!String.IsNullOrEmpty(Settings.PaymentResult))
                {
                    RefPage(Convert.ToInt32(Settings.PaymentResult.Split('P')[0]));

                    return;
                }
                LbDesc.Text = _shortRegInfo.RDisc;
                CourseTitle.Text = _shortRegInfo.CrName;
                CourseTeacher.Text = _shortRegInfo.TeacherName;
                LblStatus.Text = _shortRegInfo.StRlock;
                // Wrapped on its own so a failure here leaves LblCFasl unchanged while the
                // remaining labels are still filled.
                try
                {
                    LblCFasl.Text = _shortRegInfo.DepartmentName;
                }
                catch { }
                LblSDate.Text = _shortRegInfo.CSDate;
                LblEDate.Text = _shortRegInfo.CEDate;
                // The "##,###" format prints nothing for zero, so a zero or null total fee shows
                // only the currency word.
                LblCShahriehKol.Text = _shortRegInfo.CShKol?.ToString("##,###") + " ریال";
                // Null shows "0 ریال", but a received fee of exactly 0 formats as empty through
                // "##,###" and shows only the currency word, unless the unpaid branch below
                // overwrites it.
                LblShahriehDaryafti.Text = _shortRegInfo.RShDar == null ? "0 ریال" : _shortRegInfo.RShDar.Value.ToString("##,###") + " ریال";
                // Cleared so the day names appended below start from empty; the paid branch
                // replaces it with CTotalTime instead.
                LblCTotalTime.Text = string.Empty;

                // An RId of 0 is treated as not registered. Only the registration button shows,
                // and class days come from the course schedule.
                if (_shortRegInfo.RId == 0)
                {
                    btnReg.IsVisible = true;
                    btnDelete.IsVisible = false;
                    btnNomre.IsVisible = false;
                    btnArt.IsVisible = false;
                    btnHozorGhiab.IsVisible = false;
                    btnPay.IsVisible = false;
                    ShahriyeDaryaftiLayout.IsVisible = false;
                    OnlineLinkLayout.IsVisible = false;
                    SendMessageLayout.IsVisible = false;

                    if (_courseService != null)
                    {
                        try
                        {
                            (from x in await _courseService.GetAllTime(_shortRegInfo.CId)
                             group x by x.Day?.DyName into g
                             select new { Id = g.Key }).ToList().ForEach(x =>
                             {
                                 LblCTotalTime.Text += x.Id + " , ";
                             });
                        }
                        catch { }
                    }
                }
                else
                {
                    // A registration with zero received fee and Rlock of 5 may be deleted or paid.
                    // Any other zero-fee registration matches neither branch, so every button
                    // keeps its earlier visibility.
                    if (_shortRegInfo.RShDar == 0 && _shortRegInfo.Rlock == 5)
                    {

                        btnReg.IsVisible = false;
                        btnDelete.IsVisible = true;
                        btnNomre.IsVisible = false;
                        btnArt.IsVisible = false;
                        btnHozorGhiab.IsVisible = false;
                        btnPay.IsVisible = true;
                        ShahriyeDaryaftiLayout.IsVisible = true;
                        OnlineLinkLayout.IsVisible = false;
                        LblShahriehDaryafti.Text = "0 ریال";
                        SendMessageLayout.IsVisible = false;
                      
                    }
                    else
                    {
                        // RShDar is nullable and null compares unequal to 0, so a registration
                        // with no received-fee value also gets this paid layout.
                        if (_shortRegInfo.RShDar != 0)
                        {
                            btnReg.IsVisible = false;
                            btnDelete.IsVisible = false;
                            btnNomre.IsVisible = true;
                            btnArt.IsVisible = true;
                            btnHozorGhiab.IsVisible = true;
                            btnPay.IsVisible = false;
                            ShahriyeDaryaftiLayout.IsVisible = true;
                            OnlineLinkLayout.IsVisible = true;
                            SendMessageLayout.IsVisible = true;
                            LblCTotalTime.Text = _shortRegInfo.CTotalTime;
                            if (_shortRegInfo.TId != null && _shortRegInfo.TId != 0)
                                SendMessageLayout.IsVisible = true;

                            // Either link is enough to show the click prompt; with both empty or
                            // null the button shows the alternative text.
                            if (!String.IsNullOrEmpty(_shortRegInfo.cLink)  || !String.IsNullOrEmpty(_shortRegInfo.MajaziLink))
                            {
                                btnOnlineLink.Text = "اینجا کلیک نمائید";
                            }
                            else
                            {
                                btnOnlineLink.Text = "ندارد";
                            }
                        }
                    }
                }


                // Only 1 and 2 show a notice; any other value shows nothing.
                if (pay == 1)
                {
                    MessageView1.MessageText = "پرداخت با موفقیت انجام شد";
                    MessageView1.Icon = "\uE80E";
                    MessageView1.IconColor = Color.Green;
                    MessageView1.IsVisible = true;
                }
                else if (pay == 2)
                {
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.Icon = "\uE827";
                    MessageView1.MessageText = "عملیات پرداخت ناموفق بود !!!";
                    MessageView1.IsVisible = true;
                }
                // Cleared so a later BindData does not show the same payment notice again.
                pay = 0;
                // Runs for every registered student, so in the unpaid branch LblCTotalTime gets
                // registration day names appended to the text emptied above.
                if (_shortRegInfo.RId > 0)
                {
                    if (_studentService != null)
                    {
                        try
                        {
                            (from x in await _studentService.GetAllTime(_shortRegInfo.RId)
                             group x by x.Day?.DyName into g
                             select new { Id = g.Key }).ToList().ForEach(x =>
                             {
                                 LblCTotalTime.Text += x.Id + " , ";
                             });
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Flattens each attendance record into one row per date across three categories: present,
        /// excused and unexcused.
        /// </summary>
        private async void LoadHozoroghiab()
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                }
                else
                {
                    HozoroghiabListview1.IsVisible = true;
                    emptyLayout.IsVisible = false;
                    Loadingview.IsVisible = true;
                    var atts = await _studentService.GetAllAtt(_shortRegInfo.RId);

                    Loadingview.IsVisible = false;
                    List<TbAttNew> model = new List<TbAttNew>();
                    foreach (var att in atts)
                    {
                        // Each field is a '*'-separated list of Shamsi dates. A null field gives a
                        // null list; its foreach throws and the catch skips that category.
                        var presentDates = att.atHozor?.Split('*').ToList();
                        var excusedDates = att.atMojaz?.Split('*').ToList();
                        var unexcusedDates = att.atNMojaz?.Split('*').ToList();
                        // Each category has its own try, so a failed date conversion drops the
                        // rest of that category for this record but not other categories or
                        // records.
                        try
                        {
                            foreach (var date in presentDates)
                            {
                                var row = new TbAttNew();
                                row.AtDate = date;
                                row.RId = att.rId;
                                row.AtId = 1;
                                // The row, including its date conversion, is built before the
                                // blank check. A trailing '*' as in "1400/01/05*" yields an empty
                                // last item that is converted but not added.
                                row.AtInsMilDate = ConvertDate.Shamsi2Miladi(date);
                                row.AtsId = 1;
                                row.AtsType = "حضور";
                                // AtTime holds the time the list was built, not a time taken from
                                // the record.
                                row.AtTime = DateTime.Now.ToShortTimeString();
                                row.DyId = ConvertDate.GetRozINT(ConvertDate.Shamsi2Miladi(date));
                                row.Icon = "\uE80E";
                                row.IconColor = Color.Green;
                                if (!String.IsNullOrWhiteSpace(date))
                                    model.Add(row);
                            }
                        }
                        catch { }
                        try
                        {
                            foreach (var date in excusedDates)
                            {
                                var row = new TbAttNew();
                                row.AtDate = date;
                                row.RId = att.rId;
                                row.AtId = 1;
                                row.AtInsMilDate = ConvertDate.Shamsi2Miladi(date);
                                row.AtsId = 2;
                                row.AtsType = "غیبت مجاز";
                                row.AtTime = DateTime.Now.ToShortTimeString();
                                row.DyId = ConvertDate.GetRozINT(ConvertDate.Shamsi2Miladi(date));
                                row.Icon = "\uE80B";
                                row.IconColor = Color.Red;
                                if (!String.IsNullOrWhiteSpace(date))
                                    model.Add(row);
                            }
                        }
                        catch { }
                        try
                        {
                            foreach (var date in unexcusedDates)
                            {
                                var row = new TbAttNew();
                                row.AtDate = date;
                                row.RId = att.rId;
                                row.AtId = 1;
                                // Unexcused rows share AtsId 2 and the red icon with excused rows;
                                // only AtsType tells them apart.
                                row.AtsType = "غیبت غیرمجاز";
                                row.AtInsMilDate = ConvertDate.Shamsi2Miladi(date);
                                row.AtsId = 2;
                                row.AtTime = DateTime.Now.ToShortTimeString();
                                row.DyId = ConvertDate.GetRozINT(ConvertDate.Shamsi2Miladi(date));
                                row.Icon = "\uE80B";
                                row.IconColor = Color.Red;
                                if (!String.IsNullOrWhiteSpace(date))
                                    model.Add(row);
                            }
                        }
                        catch { }
                    }
                    // Rows stay grouped by record and then by category, not sorted by date.
                    HozoroghiabListview1.ItemsSource = model;
                    HozoroghiabView.IsVisible = true;
                    // The empty notice replaces the list only when no non-blank date was found in
                    // any record.
                    if (model.Count == 0)
                    {
                        HozoroghiabListview1.IsVisible = false;
                        emptyLayout.IsVisible = true;
                    }
                }
            }
            catch
            {
                // On failure the spinner is hidden and the failure shown; the list and empty
                // notice keep the visibility set before the request.
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }
        }

        /// <summary>
        /// Fetches the grades for this registration and binds them directly to NomreListview1
        /// without reshaping.
        /// </summary>
        private async void LoadNomre()
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    MessageView1.MessageText = "اتصال به اینترنت وجود ندارد !!!";
                    MessageView1.Icon = "\uF1EB";
                    MessageView1.IconColor = Color.OrangeRed;
                    MessageView1.IsVisible = true;
                }
                else
                {
                    // The list is shown and the empty notice hidden before the request, so a
                    // previous empty state does not persist while loading.
                    NomreListview1.IsVisible = true;
                    Loadingview.IsVisible = true;
                    emptynomreLayout.IsVisible = false;
                    var res = await _nomreService.GetAllNomre(_shortRegInfo.RId);

                    Loadingview.IsVisible = false;
                    NomreListview1.ItemsSource = res;
                    NomreView.IsVisible = true;
                    // res.Count throws on a null result, and the catch then shows the failure
                    // over the list instead of the empty notice.
                    if (res.Count == 0)
                    {
                        NomreListview1.IsVisible = false;
                        emptynomreLayout.IsVisible = true;
                    }
                }
            }
            catch
            {
                // On failure only the spinner is hidden; NomreView and the list keep any earlier
                // content.
                Loadingview.IsVisible = false;
                MessageView1.MessageText = "خطا در واکشی اطلاعات !!!";
                MessageView1.Icon = "\uE827";
                MessageView1.IconColor = Color.OrangeRed;
                MessageView1.IsVisible = true;
            }
        }
    }
}
