/*
 * Builds the side menu list and sends menu and profile-header taps to the root page's navigation.
 * The constructor attaches the header tap handler and builds the menu once. Settings.Id decides
 * whether Register or Logout is listed. Each selection casts the item's MenuItemType to int and
 * passes it to MainPage.NavigateFromMenu. OnAppearing refreshes the header name and photo each
 * time the page is shown.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AcademyMobileApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[DesignTimeVisible(false)]
	public partial class MenuPage : ContentPage
	{
		List<HomeMenuItem> menuItems;
		/// <summary>
		/// Evaluated on every access, so it follows any replacement of the main page; it yields
		/// null when the main page is not a MainPage.
		/// </summary>
		MainPage RootPage => Application.Current.MainPage as MainPage; 
		public MenuPage()
		{
			InitializeComponent();
			tap();
			SetMenu();

		}

		private void SetMenu()
		{
			var Exitmenu = new HomeMenuItem();
			var registermenu = new HomeMenuItem();
			var coursemenu = new HomeMenuItem();
			var photogallery = new HomeMenuItem();
			var aboutus = new HomeMenuItem();
			var contactus = new HomeMenuItem(); 

			menuItems = new List<HomeMenuItem>
			{
				new HomeMenuItem
				{
					Id = MenuItemType.Home,
					Title="صفحه اصلی",
					Icon ="\uE81B"
				},
			};

			// This test and the one below are complements, so exactly one of Register or Logout is
			// listed, decided by Settings.Id when the page is constructed.
			if (Settings.Id == 0)
			{
				registermenu.Id = MenuItemType.Register;
				registermenu.Title = "ثبت نام هنرجو";
				registermenu.Icon = "\uF234";
				menuItems.Add(registermenu);
			}

            coursemenu.Id = MenuItemType.Courses;
		    coursemenu.Title = "دوره ها";
			coursemenu.Icon = "\uE840";
            menuItems.Add(coursemenu);

		    photogallery.Id = MenuItemType.PhotoGallery;
            photogallery.Title = "گالری تصاویر";
            photogallery.Icon = "\uE815";
            menuItems.Add(photogallery);

            aboutus.Id = MenuItemType.AboutUs;
            aboutus.Title = "درباره ما";
            aboutus.Icon = "\uE807";
            menuItems.Add(aboutus);
                     
            contactus.Id = MenuItemType.ContactUs;
            contactus.Title = "تماس باما";
            contactus.Icon = "\uE841";
            menuItems.Add(contactus);

			if (Settings.Id!=0)
			{
				Exitmenu.Id = MenuItemType.Loguot;
				Exitmenu.Title = "خروج از حساب کاربری";
				Exitmenu.Icon = "\uF08E";
				menuItems.Add(Exitmenu);
			}
			
			ListViewMenu.ItemsSource = menuItems;

			// Subscribed once, because SetMenu runs only from the constructor.
			ListViewMenu.ItemSelected +=  async (sender, e) =>
			{
				if (e.SelectedItem == null)
					return;

				var id = (int)((HomeMenuItem)e.SelectedItem).Id;
				await RootPage.NavigateFromMenu(id);
				// Clearing the selection lets the same item be chosen again, and it raises
				// ItemSelected with null, which the check above ignores.
				ListViewMenu.SelectedItem = null;
			};
		}

		void tap()
		{
			var tap = new TapGestureRecognizer();
			// One recognizer serves both the name label and the photo. A nonzero Settings.Id opens
			// the panel, otherwise the login page; any navigation exception is swallowed.
			tap.Tapped += async (s, e) =>
			{
				try
				{
					if (Settings.Id!=0)
					{
						await RootPage.NavigateFromMenu((int)MenuItemType.Panel);
						return;
					}
					await RootPage.NavigateFromMenu((int)MenuItemType.Login);
				}
				catch (Exception)
				{}
			};
			
			UserNameLb.GestureRecognizers.Add(tap);
			UserImage.GestureRecognizers.Add(tap);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// When UserName is empty, the header keeps whatever its XAML defines.
			if (!string.IsNullOrEmpty(Settings.UserName))
			{
				UserNameLb.Text =Settings.Name;
				UserImage.Source = Settings.Pic;	
			}
		}
	}
}
