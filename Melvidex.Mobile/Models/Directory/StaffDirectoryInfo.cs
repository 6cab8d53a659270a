/*
 * Bindable directory entry for a staff member. It extends BaseViewModel so that changes to the
 * favorite state notify the UI. TapFavoriteCommand toggles the favorite through the assigned
 * IUserDirectoryService, and an avatar image source is built from the Id. The IsFavorite setter
 * keeps the favorite flags and star image name in step, and UserDirectoryService must be assigned
 * before the command runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;

namespace Melvidex.Mobile.Models.Directory
{
    public class StaffDirectoryInfo : BaseViewModel
    {
        /// <summary>
        /// Created once in the constructor, so every binding sees the same command instance.
        /// </summary>
        private readonly ICommand _tapFavoriteCommand;
        public IUserDirectoryService UserDirectoryService { get; set; }

        /// <summary>
        /// IsNotFavorite reflects only values written through the IsFavorite setter; both fields
        /// start false.
        /// </summary>
        private bool _isFavorite;
        private bool _isNotFavorite;


        public ICommand TapFavoriteCommand
        {
            get
            {
                return _tapFavoriteCommand;
            }
        }

        public StaffDirectoryInfo()
        {
            _tapFavoriteCommand = new Command(OnFavoriteTapped);
        }

        /// <summary>
        /// Chooses the service call from the state before the toggle: a favorite is unfavorited by
        /// StaffId, and a non-favorite is favorited with Id and StaffId. IsFavorite is then flipped
        /// whatever the call returns. A null UserDirectoryService throws NullReferenceException
        /// before the flag changes.
        /// </summary>
        void OnFavoriteTapped(object s)
        {
            if (IsFavorite)
            {
                UserDirectoryService.UnfavoriteStaff(this.StaffId);
            }
            else
            {
                UserDirectoryService.FavoriteStaff(this.Id, this.StaffId);
            }

            IsFavorite = !IsFavorite;
        }

        /// <summary>
        /// Built anew on each read. It asks UrlService for the Id's avatar URL at a size of 40
        /// passed through ConvertDPToPixels, then caches the image for 30 seconds. new Uri throws
        /// UriFormatException if the returned string is not an absolute URI.
        /// </summary>
        public UriImageSource GravatarUri
        {
            get
            {
                string gu = UrlService.GetUserAvatar(this.Id, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));

                return new UriImageSource()
                {
                    Uri = new Uri(gu),
                    CachingEnabled = true,
                    CacheValidity = TimeSpan.FromSeconds(30)
                };
            }
        }

        public DateTime Created { get; set; }

        public bool DisabledFromAd { get; set; }

        public bool DisabledFromMelvidex { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public int FrequentContactSortOrder { get; set; }

        public Guid Id { get; set; }

        /// <summary>
        /// Writing either value raises all three notifications, even if the value is unchanged, so
        /// bound views refresh IsNotFavorite and the star image together.
        /// </summary>
        public bool IsFavorite
        {
            get
            {
                return _isFavorite;
            }
            set
            {
                _isFavorite = value;
                _isNotFavorite = !value;
                RaisePropertyChanged("IsFavorite");
                RaisePropertyChanged("IsNotFavorite");
                RaisePropertyChanged("IsFavoriteImageName");
            }
        }

        public bool IsNotFavorite
        {
            get
            {
                return _isNotFavorite;
            }
        }

        /// <summary>
        /// Maps false to the deselected star image name and true to the selected one.
        /// </summary>
        public string IsFavoriteImageName
        {
            get
            {
                if (!IsFavorite)
                {
                    return "user_favorite_star_deselected";
                }

                return "user_favorite_star_selected";
            }
        }

        public bool IsOnline { get; set; }

        public string LastName { get; set; }

        public string Name { get; set; }

        public string OfficePhone { get; set; }

        public string Pager { get; set; }

        public string Phone { get; set; }

        public string Sex { get; set; }

        public string StaffId { get; set; }

        public string Title { get; set; }

        public StaffType StaffType { get; set; }

        public bool DND { get; set; }

        public ICollection<RoleInfoReadModelDto> Roles { get; set; }

    }
}
