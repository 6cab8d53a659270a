/*
 * Loads a patient's encounter and its demographics summary, and presents them as plain properties
 * and as two Xamarin.Forms FormattedString renderings: a one-line header and a multi-line expanded
 * block. PatientId must be set before GetData runs. GetData fetches the encounter first because
 * the summary request needs its EncounterId, and it reports success or failure through the
 * callback. SetupDemographics pulls named fields out of the summary wrapper, joins the allergies
 * into one string and gathers the remaining entries into TheRest. It then raises change notices
 * for the two computed FormattedString properties, which are rebuilt on every read.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Helpers;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class PatientProfileViewModel : MelvidexBaseViewModel
    {
        /// <summary>
        /// GetData reads this for both logging and the encounter lookup, so it has to be assigned
        /// first.
        /// </summary>
        public Guid PatientId { get; set; }
        EncounterModel _encounterModel;
        public EncounterModel EncounterModel
        {
            get
            {
                return _encounterModel;
            }
            private set
            {
                // Name is derived from the encounter, so its notice is raised together with this
                // one.
                _encounterModel = value;
                RaisePropertyChanged("EncounterModel");
                RaisePropertyChanged(NamePropertyName);
            }
        }

        public const string NamePropertyName = "Name";
        public string Name
        {
            get
            {
                if (EncounterModel == null)
                    return "";
                // For example, LastName "L", FirstName "F" and MiddleName "M" give "L, F M", while
                // a null middle name gives "L, F". A non-null empty middle name still adds a
                // trailing space.
                return $"{EncounterModel.LastName}, {EncounterModel.FirstName}" + (EncounterModel.MiddleName != null ? $" {EncounterModel.MiddleName}" : "");
            }
        }

        public const string DateOfBirthPropertyName = "DateOfBirth";
        public string DateOfBirthLabel
        {
            // Each label ends in a space so that the value span that follows sits right after it
            // without further padding.
            get { return "DOB "; }
        }
        string _dateOfBirth;
        public string DateOfBirth
        {
            get { return _dateOfBirth; }
            // These setters notify only their own property. The two FormattedString properties are
            // notified once by SetupDemographics after every field is set.
            set
            {
                _dateOfBirth = value;
                RaisePropertyChanged(DateOfBirthPropertyName);
            }
        }

        public const string MRNPropertyName = "MRN";
        public string MRNLabel
        {
            get { return "MRN "; }
        }
        string _mrn;
        public string MRN
        {
            get { return _mrn; }
            set
            {
                _mrn = value;
                RaisePropertyChanged(MRNPropertyName);
            }
        }

        public const string LocationPropertyName = "Location";
        public string LocationLabel
        {
            get { return "Room "; }
        }
        string _location;
        public string Location
        {
            get { return _location; }
            set
            {
                _location = value;
                RaisePropertyChanged(LocationPropertyName);
            }
        }

        public const string AllergiesPropertyName = "Allergies";
        public string AllergiesLabel
        {
            get { return "Allergies "; }
        }
        string _allergies;
        public string Allergies
        {
            get { return _allergies; }
            set
            {
                _allergies = value;
                RaisePropertyChanged(AllergiesPropertyName);
            }
        }

        public const string TheRestPropertyName = "TheRest";
        /// <summary>
        /// Each tuple is a label/value pair for a demographic entry that has no dedicated property;
        /// the label is Item1 and the value is Item2.
        /// </summary>
        List<Tuple<string, string>> _theRest;
        public List<Tuple<string, string>> TheRest
        {
            get { return _theRest; }
            set
            {
                _theRest = value;
                RaisePropertyChanged(TheRestPropertyName);
            }
        }

        public const string ShortDemographicsPropertyName = "ShortDemographics";
        public FormattedString ShortDemographics
        {
            // A new FormattedString is built on each read, so it always reflects the current field
            // values.
            get
            {
                var fs = new FormattedString();

                AddLabelSpanHeader(fs, MRNLabel);
                AddValueSpanHeader(fs, MRN);

                // Two leading spaces keep the fields apart on the single header line.
                AddLabelSpanHeader(fs, "  " + DateOfBirthLabel);
                AddValueSpanHeader(fs, DateOfBirth);

                AddLabelSpanHeader(fs, "  " + LocationLabel);
                AddValueSpanHeader(fs, Location);

                return fs;
            }
        }

        public const string ExpandedDemographicsPropertyName = "ExpandedDemographics";
        public FormattedString ExpandedDemographics
        {
            // Each fixed field is followed by a small gap span. Allergies appears only when it is
            // set, and the TheRest entries follow.
            get
            {
                var fs = new FormattedString();

                AddLabelSpan(fs, MRNLabel);
                AddValueSpan(fs, MRN);
                AddSmallLineSpan(fs);

                AddLabelSpan(fs, DateOfBirthLabel);
                AddValueSpan(fs, DateOfBirth);
                AddSmallLineSpan(fs);

                AddLabelSpan(fs, LocationLabel);
                AddValueSpan(fs, Location);
                AddSmallLineSpan(fs);


                // Allergies stays null unless SetupDemographics found at least one allergy, so the
                // row is left out for patients who have none.
                if (Allergies != null)
                {
                    AddLabelSpan(fs, AllergiesLabel);
                    AddValueSpan(fs, Allergies);
                    AddSmallLineSpan(fs);
                }

                if (TheRest != null)
                {
                    for (var i = 0; i < TheRest.Count; i++)
                    {
                        var pair = TheRest[i];
                        
                        AddLabelSpan(fs, pair.Item1 + " ");
                        AddValueSpan(fs, pair.Item2);

                        // No gap follows the last entry. For example, two entries give label,
                        // value, gap, label, value.
                        if (i < TheRest.Count - 1)
                        {
                            AddSmallLineSpan(fs);
                        }
                    }
                }


                return fs;
            }
        }
        
        /// <summary>
        /// The header variants use the PatientCensusHeader font, while the plain variants below use
        /// PatientCensusExpandedDemographics. In both, labels are light grey and values are dark.
        /// </summary>
        void AddLabelSpanHeader(FormattedString formattedString, string text)
        {
            formattedString.Spans.Add(new Span { Text = text, FontSize = FontResources.PatientCensusHeader.FontSize, FontFamily = FontResources.PatientCensusHeader.FontFamily, ForegroundColor = ColorResources.LighterGreyText, });
        }

        void AddValueSpanHeader(FormattedString formattedString, string text)
        {
            formattedString.Spans.Add(new Span { Text = text, FontSize = FontResources.PatientCensusHeader.FontSize, FontFamily = FontResources.PatientCensusHeader.FontFamily, ForegroundColor = ColorResources.DarkText, });
        }

        void AddLabelSpan(FormattedString formattedString, string text)
        {
            formattedString.Spans.Add(new Span { Text = text, FontSize = FontResources.PatientCensusExpandedDemographics.FontSize, FontFamily = FontResources.PatientCensusExpandedDemographics.FontFamily, ForegroundColor = ColorResources.LighterGreyText, });
        }

        void AddValueSpan(FormattedString formattedString, string text)
        {
            formattedString.Spans.Add(new Span { Text = text, FontSize = FontResources.PatientCensusExpandedDemographics.FontSize, FontFamily = FontResources.PatientCensusExpandedDemographics.FontFamily, ForegroundColor = ColorResources.DarkText, });
        }

        void AddNewLineSpan(FormattedString formattedString)
        {
            formattedString.Spans.Add(new Span { Text = "\n", FontSize = FontResources.PatientCensusExpandedDemographics.FontSize, FontFamily = FontResources.PatientCensusExpandedDemographics.FontFamily });
        }

        void AddSmallLineSpan(FormattedString formattedString)
        {
			// Two newlines at font size 5 make a gap shorter than a blank line at the body font
			// size.
			formattedString.Spans.Add(new Span { Text = "\n\n", FontSize = 5});
        }

        EncounterSummaryWrapper _encounterDemographic;
        private readonly IPatientCensusService _patientCensusService;
        private readonly IPatientCensusHandoffService _patientCensusHandoffService;
        private readonly INavigationService _navigationService;
        private readonly ILogService _logger;

        public PatientProfileViewModel(IPatientCensusService patientCensusService, 
            IPatientCensusHandoffService patientCensusHandoffService, 
            INavigationService navigationService,
            ILogService logger)
        {
            _patientCensusService = patientCensusService;
            _patientCensusHandoffService = patientCensusHandoffService;
            _navigationService = navigationService;
            _logger = logger;
        }

        public async Task GetData(Action<bool> callback)
        {
            _logger.Track(nameof(PatientProfileViewModel) + "." + nameof(GetData) + "()", new Dictionary<string, string> { { nameof(PatientId), PatientId.ToString() } });

            IsLoading = true;

            // This call runs first because the summary request below needs EncounterId from the
            // encounter.
            var encounter = await _patientCensusHandoffService.GetEncounter(PatientId);
            if (encounter == null)
            {
				// On failure the method clears IsLoading before invoking the callback with false
				// and leaves EncounterModel unchanged.
				_logger.LogFatal($"GetEncounter returns null for patient id {PatientId}", null);

                IsLoading = false;
                callback(false);
                return;
            }

            // The encounter is assigned before the summary fetch, so Name updates even if that
            // fetch then fails.
            EncounterModel = encounter;

            // Only the Demographics category is requested, and every field below is read from it.
            var summary = await _patientCensusHandoffService.GetEncounterSummary(EncounterModel.EncounterId, WelneRa.Api.Contract.Enums.ClinicalSummaryCategoryTypeDto.Demographics);
            if (summary == null)
            {
				_logger.LogFatal($"GetEncounterSummary returns null for patient id {PatientId}", null);

                IsLoading = false;
                callback(false);
                return;
            }

            SetupDemographics(summary);

            IsLoading = false;
            callback(true);
        }

        void SetupDemographics(Models.PatientCensus.ClinicalSummaryCategoryModel summary)
        {
            _encounterDemographic = new EncounterSummaryWrapper(summary);

            // The lookup keys are "DOB", "MRN" (the value of MRNPropertyName) and "Room Number".
            // Allergies are read under both "Allergies" and "Allergy".
            DateOfBirth = _encounterDemographic.GetValue("DOB");
            MRN = _encounterDemographic.GetValue(MRNPropertyName);
            Location = _encounterDemographic.GetValue("Room Number");
            var allergies = _encounterDemographic.GetValues(AllergiesPropertyName, "Allergy");
            if (allergies != null && allergies.Any())
            {
                // Aggregate without a seed throws on an empty sequence, which is why the Any check
                // comes first. For example, ["A", "B", "C"] becomes "A, B, C".
                Allergies = allergies.Aggregate((current, next) => current + ", " + next);
            }

            // The keys already shown in dedicated rows are excluded here so that TheRest does not
            // repeat them.
            TheRest = _encounterDemographic.GetTheRest(new List<string>() { "DOB", "MRN", "Room Number", "Allergies" }).ToList();

            // Both notices are raised once, after every field is assigned, so each rendering is
            // rebuilt with complete data.
            RaisePropertyChanged(ShortDemographicsPropertyName);
            RaisePropertyChanged(ExpandedDemographicsPropertyName);
        }

        public override void Dispose()
        {
        }
    }
}
