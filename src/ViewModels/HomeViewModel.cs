/*
 * Backs the home screen: it holds the page title and the carousel's current slide, and wraps five
 * home-service calls that each fetch a short list for one section of the page. Each getter awaits
 * the service and turns any exception into a fallback, so a failure never reaches the caller. The
 * slider falls back to an empty list and the other four fall back to null, so callers must check
 * those four results for null before using them.
 */
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AcademyMobileApp.Annotations;
using AcademyMobileApp.Models;

namespace AcademyMobileApp.ViewModels
{
    public class HomeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for empty. Only the property setter raises the change notification, so
        /// write through empty rather than this field.
        /// </summary>
        bool _empty;
        public string AppTitle { get; set; }
        /// <summary>
        /// The slide the carousel shows; a tap on the slider opens its news.
        /// </summary>
        public TbNews Current { get; set; }

        public bool empty
        {
            get => _empty;
            set
            {
                _empty = value;
                OnPropertyChanged("empty");
            }
        }

        /// <summary>
        /// Each view model creates its own HomeService here, and nothing in this class lets a
        /// caller replace it.
        /// </summary>
        IHomeService _homeService = new HomeService();

        public HomeViewModel()
        {
            AppTitle = "هنرکده آوای نمونه";
        }
        public async Task<List<TbNews>> GetSlider()
        {
            try
            {
                return await _homeService.Slider();
            }
            catch
            {
                return new List<TbNews>();
            }
        }
        public async Task<List<StudentShortInformation>> GetBestStudents()
        {
            try
            {
                // Asks for the first eight entries. The ItemsViewModel passes the same pair as an
                // offset (page * PageSize) and a count.
                return await _homeService.GetBestStudent(0, 8);
            }
            catch
            {
                // Unlike GetSlider, a failure here yields null rather than an empty list.
                return null;
            }
        }
        public async Task<List<TeacherShortInfo>> GetTeachers()
        {
            try
            {
                return await _homeService.GetTeachers(0, 8);
            }
            catch
            {
                return null;
            }
        }
        public async Task<List<NewsShortInfo>> GetTopNews()
        {
            try
            {
                return await _homeService.GetTopNews(0, 8);
            }
            catch
            {
                return null;
            }
        }
        public async Task<List<ShortRegInfo>> GetTopCourse()
        {
            try
            {
                return await _homeService.GetTopCourse(1, 0, 8, "");
            }
            catch
            {
                return null;
            }
        }
        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call makes raising the event a no-op when nothing is
            // subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
