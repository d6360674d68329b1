/*
 * Holds a member's profile, membership and login state as a bindable model. Membership display
 * strings and card image names come from memLevel, and the contact-info check reads the profile
 * fields. idKind and IDNumType hold the same ID-document choice in two forms: an index string, and
 * a display option from DataCentre.Instance.IDNumOptions. Setting either one updates the other
 * through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Linq;
using PRISALIN.Support;
using Prism.Mvvm;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models {
    /// <summary>
    /// NONE is 0, so a LoginInfoObject whose LoginMode was never set reports NONE.
    /// </summary>
    public enum ELoginMode {
        NONE = 0,
        GUEST,
        MEMBER,
        OPEN_ID
    }

    /// <summary>
    /// Only idKind and IDNumType raise change notifications; assigning the auto-properties does not
    /// notify bindings.
    /// </summary>
    public class LoginInfoObject : BindableBase {
        public string Account { get; set; } = "";

        public string Name { get; set; } = "";
        public string Gender { get; set; } = "";
        public string Email { get; set; } = "";
        public string Birthday { get; set; } = "";
        public string Photo { get; set; } = "";

        public string City { get; set; } = "";
        public string Zone { get; set; } = "";
        public string Address { get; set; } = "";
        private string _idKind = "";

        private string _IDNumType = "";

        public string IDNum { get; set; } = "";

        public string bnsPoint { get; set; } = "";

        public string expiringBnsPoint { get; set; } = "";

        /// <summary>
        /// 會員等級
        /// </summary>
        public string memLevel { get; set; } = "";

        public string MemberViewString => memLevel + "會員";

        /// <summary>
        /// 到期日
        /// </summary>
        public string expiringDate { get; set; } = "";

        /// <summary>
        /// Only "VIP" selects the VIP card; "一般", an empty level or any other value falls back to
        /// the member card.
        /// </summary>
        public string MemberCardLarge {
            get {
                if (memLevel == "一般") {
                    return "bg_member_L";
                }

                if (memLevel == "VIP") {
                    return "bg_vip_L";
                }

                return "bg_member_L";
            }
        }

        /// <summary>
        /// Makes the same choice as MemberCardLarge, using the small image names.
        /// </summary>
        public string MemberCardSmall {
            get {
                if (memLevel == "一般") {
                    return "bg_member_s";
                }

                if (memLevel == "VIP") {
                    return "bg_vip_s";
                }

                return "bg_member_s";
            }
        }

        /// <summary>
        /// 註冊流程  填入聯絡資訊
        /// </summary>
        public bool IsContactInfoFillIn =>
            !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Gender) && !string.IsNullOrEmpty(Email) &&
            !string.IsNullOrEmpty(Birthday) && !string.IsNullOrEmpty(City) && !string.IsNullOrEmpty(Zone) &&
            !string.IsNullOrEmpty(Address);

        public ELoginMode LoginMode { get; set; }

        /// <summary>
        /// The token is stored in Settings, not in this object, so every instance reads and writes
        /// the same value.
        /// </summary>
        public string MemberToken {
            get => Settings.MemberToken;
            set => Settings.MemberToken = value;
        }

        public string idKind {
            get => _idKind;
            set => SetProperty(ref _idKind, value);
        }

        public string IDNumType {
            get => _IDNumType;
            set => SetProperty(ref _IDNumType, value);
        }

        public bool NotificationStatus { get; set; }

        /// <summary>
        /// Keeps the pair in sync. Prism's SetProperty only raises the event when the value
        /// changes, so a round trip stops. Example: idKind "1" sets IDNumType to IDNumOptions[1].
        /// Converting that back gives "1", which equals idKind, so no further event follows.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args) {
            base.OnPropertyChanged(args);

            if (args.PropertyName == nameof(this.idKind)) {
                IDNumType = ConvertIDNumFromAPItoView(this.idKind);
            } else if (args.PropertyName == nameof(this.IDNumType)) {
                idKind = ConvertIDNumFromViewtoAPI(this.IDNumType);
            }
        }

        /// <summary>
        /// An empty idKind maps to the first option. If GetInt(0) gives an index inside the array's
        /// bounds, that option is returned, e.g. "2" with three options gives IDNumOptions[2].
        /// Anything else, such as "5", is returned unchanged.
        /// </summary>
        public string ConvertIDNumFromAPItoView(string idKind) {
            if (idKind.IsEmpty()) {
                return DataCentre.Instance.IDNumOptions[0];
            } else if (idKind.GetInt(0) >= 0 && DataCentre.Instance.IDNumOptions.Length >= (idKind.GetInt(0) + 1)) {
                return DataCentre.Instance.IDNumOptions[idKind.GetInt(0)];
            } else {
                return idKind;
            }
        }

        /// <summary>
        /// Does the reverse of ConvertIDNumFromAPItoView: empty input gives "0", a listed option
        /// gives its first index as a string, and unknown text passes through unchanged.
        /// </summary>
        public string ConvertIDNumFromViewtoAPI(string iDNumType) {
            if (iDNumType.IsEmpty() || iDNumType == "") {
                return "0";
            } else if (DataCentre.Instance.IDNumOptions.Contains(iDNumType)) {
                return DataCentre.Instance.IDNumOptions.ToList().IndexOf(iDNumType).ToString();
            } else {
                return iDNumType;
            }
        }
    }
}
