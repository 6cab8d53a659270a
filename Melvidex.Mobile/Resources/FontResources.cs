/*
 * Defines the text styles the screens draw with as static Font values. Each is built from one
 * family name and a point size picked by Device.OnPlatform, whose three arguments are the iOS,
 * Android and Windows Phone values. Most entries pass the same size three times, so only a few
 * actually differ by platform. Bold and italic variants come from WithAttributes, and some of them
 * read a field declared earlier, which relies on static initializers running in textual order. All
 * values are fixed once, when the class is first initialized.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Resources
{
    public static class FontResources
    {
        /// <summary>
        /// This is the only family name used below, so changing it restyles every font in the class
        /// at once.
        /// </summary>
        private const string MelvidexFontTypes = "Helvetica";

        // these statics are for standard fonts
        public static readonly Font Standard        = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        public static readonly Font Header          = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font XLHeader        = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(24, 24, 24));
        public static readonly Font Title           = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(32, 32, 32));
        /// <summary>
        /// LoginButton matches XLHeader at 24 points. They are separate fields, so either can
        /// change size without moving the other.
        /// </summary>
        public static readonly Font LoginButton     = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(24, 24, 24));
        public static readonly Font LoadingPageTextFont  = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font SplashPageTextFont  = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font DeleteButton     = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font PreferencesHeaderFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));

        // Team fonts
        public static readonly Font TeamListSectionTitle             = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        public static readonly Font TeamListFont                     = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        /// <summary>
        /// This one differs by platform. The middle argument is the Android value, so Android gets
        /// 13 points while iOS and Windows Phone get 14.
        /// </summary>
        public static readonly Font FilterButtonFont                 = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 13, 14));
        public static readonly Font BottomMenuButtonFont             = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(12, 12, 12));

        /// <summary>
        /// Here the third argument differs, so only Windows Phone renders 16 points while iOS and
        /// Android get 18.
        /// </summary>
        public static readonly Font MessageSummaryTitle              = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 16));
        /// <summary>
        /// Reads MessageSummaryTitle, which must stay declared above this line. If this field moved
        /// before it, the initializer would read a still-default Font and lose the 18/18/16 sizing.
        /// </summary>
        public static readonly Font MessageSummaryTitleBold          = MessageSummaryTitle.WithAttributes(FontAttributes.Bold);
        public static readonly Font MessageSummaryStandard           = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font MessageSummaryStandardBold       = MessageSummaryStandard.WithAttributes(FontAttributes.Bold);
        public static readonly Font MessageSummaryTime               = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(12, 12, 12));
        /// <summary>
        /// A bold variant of the 12-point time font, derived from the field above it and bound by
        /// the same ordering rule.
        /// </summary>
        public static readonly Font MessageSummaryTimeBold           = MessageSummaryTime.WithAttributes(FontAttributes.Bold);
        public static readonly Font PatientConvoHeaderSmall          = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(12, 12, 12));
        public static readonly Font PatientConvoHeaderName           = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font PatientConvoHeaderLocation       = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(12, 12, 12));
        public static readonly Font MessageStandard                  = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font MessageEvent                     = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(13, 13, 13));
        public static readonly Font MessageTitle                     = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(11, 11, 11));
        public static readonly Font TextEditorPlaceholderFont        = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font TextEditorMessageFont            = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        /// <summary>
        /// At 10 points this is one of the two smallest sizes in the class; only
        /// ClinicalCellTimestampFont matches it.
        /// </summary>
        public static readonly Font SendMessageFont                  = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(10, 10, 10));
        //Digest Tab
        public static readonly Font DigestTitle                      = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font DigestSubtitle                   = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        //PersonView
        public static readonly Font PersonViewBoldFont               = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18)).WithAttributes(FontAttributes.Bold);
        public static readonly Font PersonViewFont                   = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        //ComposeMessage Text object
        public static readonly Font ComposeMessageBoldFont           = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18)).WithAttributes(FontAttributes.Bold);
        public static readonly Font ComposeMessageFont               = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        public static readonly Font ComposeMessageListFont           = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font ComposeMessageListFontSmall      = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(12, 12, 12));

        // AlertDetailPage text object
        public static readonly Font AlertDetailTitle                    = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(22, 22, 22));
        public static readonly Font AlertDetailShortDescription         = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font AlertDetailLongDescription          = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(22, 22, 22));

        //TeamSummaryListPage Text object
        public static readonly Font TeamSummaryFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font TeamSummaryFontSmall = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        public static readonly Font PatientCensusTitleHeader = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font PatientCensusEditHeader = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font PatientCensusNameFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        /// <summary>
        /// This and PatientCensusDarkThemeFont are both 16-point bold, so they currently render
        /// identically. Each builds its own font, so changing one leaves the other as it is.
        /// </summary>
        public static readonly Font PatientCensusNameQOSpecialFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16))
                                                              .WithAttributes(FontAttributes.Bold);
        public static readonly Font PatientCensusDarkThemeFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16))
                                                              .WithAttributes(FontAttributes.Bold);
        public static readonly Font PatientCensusFontSmall = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        public static readonly Font PatientCensusHeaderSmall = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(13, 13, 13));
        public static readonly Font PatientCensusHeader = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font PatientCensusExpandedDemographics = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));

        //PersonCensusListPage Text Object
        public static readonly Font PersonNameFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(20, 20, 20))
                                                              .WithAttributes(FontAttributes.Bold);
        public static readonly Font PersonStandardFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));

        //Wizard
        public static readonly Font WizardBigHeaderFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(24, 24, 24));
        public static readonly Font WizardMediumHeaderFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font WizardFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        /// <summary>
        /// Although qualified with the class name, this is still a static read of WizardFont. It
        /// therefore depends on WizardFont being declared first, just like the unqualified derived
        /// fonts above.
        /// </summary>
        public static readonly Font WizardFontBold = FontResources.WizardFont.WithAttributes(FontAttributes.Bold);

        // Clinical Page Text Objects
        public static readonly Font ClinicalMenuFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 12, 14));
        public static readonly Font ClinicalHeaderFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18))
                                                              .WithAttributes(FontAttributes.Bold);
        public static readonly Font ClinicalCellFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(11, 11, 11));
        public static readonly Font ClinicalCellTimestampFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(10, 10, 10));
        public static readonly Font ClinicalTextCellFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(13, 13, 13));
        /// <summary>
        /// The only italic style in the class. It matches ClinicalTextCellFont's 13 points but is
        /// built separately, so resizing one leaves the other unchanged.
        /// </summary>
        public static readonly Font ClinicalItalicTextCellFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(13, 13, 13))
                                                              .WithAttributes(FontAttributes.Italic);
        public static readonly Font ClinicalGraphicHeaderFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(18, 18, 18));
        public static readonly Font ClinicalOrderHeaderFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        public static readonly Font ClinicalNoDataFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));

       

        //EditSubTeamTeamMembersList page
        public static readonly Font EditSubTeamTeamMembersListFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14));
        /// <summary>
        /// Same 14-point size as the list font above, told apart only by bold weight.
        /// </summary>
        public static readonly Font EditSubTeamTeamMembersNameFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(14, 14, 14))
                                                              .WithAttributes(FontAttributes.Bold);

        //Toast Object
        public static readonly Font ToastMessgeFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16));
        public static readonly Font ToastSmallMessgeFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(11, 11, 11));
        public static readonly Font ToastActionFont = Font.OfSize(MelvidexFontTypes, Device.OnPlatform(16, 16, 16))
                                                              .WithAttributes(FontAttributes.Bold);
    }
}
