/*
 * Loads a patient encounter's clinical summary and turns it into display cells grouped by
 * category, each in a compact summary form and an expanded detail form. The constructor creates an
 * empty cell list for every category key and then starts GetData without waiting for it. GetData
 * runs GetEncounter, which fetches the summary and the details for each listed category at the
 * same time. Once every response has arrived and none is null, SetupFactors converts each response
 * into cells in SummaryCellDict or ExpandedCellDict. OnDataLoaded is raised whether or not loading
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.PatientCensus;
using Xamarin.Forms;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using System.Text.RegularExpressions;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.ViewModels
{
    /// <summary>
    /// View model behind the clinical summary view. The view reads the two cell dictionaries after
    /// OnDataLoaded fires.
    /// </summary>
    public class PatientProfileClinicalSummaryViewModel : MelvidexBaseViewModel, IViewModelGetData
    {
        public List<ClinicalSummaryCategoryTypeDto> ClinicalSummaryCategories { get { return _clinicalSummaryCategories; } }
        /// <summary>
        /// The categories that are requested, in order. Their order sets the order of the fetch
        /// tasks and so the order in which SetupFactors fills the dictionaries. Enum values left
        /// out of this list still get dictionary keys, but their lists stay empty.
        /// </summary>
        private List<ClinicalSummaryCategoryTypeDto> _clinicalSummaryCategories = new List<ClinicalSummaryCategoryTypeDto> { ClinicalSummaryCategoryTypeDto.CodeStatus, ClinicalSummaryCategoryTypeDto.History, ClinicalSummaryCategoryTypeDto.Precautions, ClinicalSummaryCategoryTypeDto.Activity, ClinicalSummaryCategoryTypeDto.Vitals, ClinicalSummaryCategoryTypeDto.OrdersSummary, ClinicalSummaryCategoryTypeDto.PCPConsult };

        /// <summary>
        /// Compact cells keyed by category, filled from the GetEncounterSummary responses.
        /// </summary>
        public Dictionary<ClinicalSummaryCategoryTypeDto, List<ClinicalSubCategory>> SummaryCellDict
        {
            get { return _summaryCellDict; }
        }

        /// <summary>
        /// Expanded cells keyed by category, filled from the GetEncounterDetails responses. Vitals
        /// and Activity add chart URLs here, and OrdersSummary shows full order text here.
        /// </summary>
        public Dictionary<ClinicalSummaryCategoryTypeDto, List<ClinicalSubCategory>> ExpandedCellDict
        {
            get { return _expandedCellDict; }
        }

        private Dictionary<ClinicalSummaryCategoryTypeDto, List<ClinicalSubCategory>> _summaryCellDict = new Dictionary<ClinicalSummaryCategoryTypeDto, List<ClinicalSubCategory>>();
        private Dictionary<ClinicalSummaryCategoryTypeDto, List<ClinicalSubCategory>> _expandedCellDict = new Dictionary<ClinicalSummaryCategoryTypeDto, List<ClinicalSubCategory>>();

        private readonly IPatientCensusHandoffService _patientCensusHandoffService;
        private readonly ILogService _logger;
        private readonly EncounterModel _encounterModel;
        private readonly ICurrentUser _currentUser;

        public PatientProfileClinicalSummaryViewModel(ICurrentUser currentUser, IPatientCensusHandoffService patientCensusHandoffService, ILogService logger, EncounterModel encounterModel)
        {
            _currentUser = currentUser;
            _patientCensusHandoffService = patientCensusHandoffService;
            _logger = logger;
            _encounterModel = encounterModel;
            // Every enum value gets a key before any data arrives. This lets SetupFactors call
            // dict[type].Add without checking for the key, and it lets the view read any category,
            // even when that category is empty.
            foreach (var value in Enum.GetValues(typeof(ClinicalSummaryCategoryTypeDto)))
            {
                _summaryCellDict.Add((ClinicalSummaryCategoryTypeDto)value, new List<ClinicalSubCategory>());
            }

            foreach (var value in Enum.GetValues(typeof(ClinicalSummaryCategoryTypeDto)))
            {
                _expandedCellDict.Add((ClinicalSummaryCategoryTypeDto)value, new List<ClinicalSubCategory>());
            }

            // The task is not awaited, so construction returns while the load is still running.
            // Callers learn that the load has finished through OnDataLoaded, not by awaiting the
            // constructor.
            GetData();
        }

        public event EventHandler OnDataLoaded;

        /// <summary>
        /// Raises OnDataLoaded with this view model as the sender, and only when there is at least
        /// one subscriber.
        /// </summary>
        void InvokeOnDataLoaded()
        {
            if (OnDataLoaded != null)
                OnDataLoaded.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Any exception from GetEncounter, including one thrown while SetupFactors is building
        /// cells, is logged here rather than passed to the caller. The event is still raised and
        /// IsLoading is still cleared. If SetupFactors throws partway through, the dictionaries may
        /// keep the cells that were already added.
        /// </summary>
        public async Task GetData()
        {
            _logger.Track(nameof(PatientProfileClinicalSummaryViewModel) + ".GetData()", new Dictionary<string, string>{{ "EncounterId", _encounterModel.EncounterId.ToString()}});
            IsLoading = true;
            try
            {
                await GetEncounter();
            }
            catch (Exception ex)
            {
                _logger.LogFatal($"{nameof(PatientProfileClinicalSummaryViewModel)}.{nameof(GetData)} threw exception.", ex);
            }
            InvokeOnDataLoaded();
            IsLoading = false;
        }

        /// <summary>
        /// Starts two requests per category, so 14 for the seven listed categories. It processes
        /// results only when all of them have succeeded and none of them is null, so one failed
        /// request leaves both dictionaries untouched for this load.
        /// </summary>
        async Task GetEncounter()
        {
            var taskListSummary = new List<Task<ClinicalSummaryCategoryModel>>();
            var taskListDetails = new List<Task<ClinicalSummaryCategoryModel>>();

            foreach (ClinicalSummaryCategoryTypeDto clinicalSummaryCategory in _clinicalSummaryCategories)
            {
                taskListSummary.Add(_patientCensusHandoffService.GetEncounterSummary(_encounterModel.EncounterId, clinicalSummaryCategory));
                taskListDetails.Add(_patientCensusHandoffService.GetEncounterDetails(_encounterModel.EncounterId, clinicalSummaryCategory));
            }
            // Concat is lazy and creates no new tasks. Enumerating it again below walks the same
            // 14 tasks that were already started.
            IEnumerable<Task<ClinicalSummaryCategoryModel>> taskListCombined = taskListSummary.Concat(taskListDetails);
            try
            {
                // WhenAll throws when any task faults. The catch then returns before any cells are
                // built.
                await Task.WhenAll(taskListCombined.ToArray());
            }
            catch (Exception ex)
            {
                _logger.LogFatal($"{nameof(IPatientCensusHandoffService.GetEncounterSummary)} threw exception.", ex);
                IsLoading = false;
                return;
            }

            // By this point every task has completed successfully, so reading Result does not
            // block. A single null response ends the load with nothing added.
            foreach (var task in taskListCombined)
            {
                if (task == null || task.Result == null)
                {
                    _logger.LogFatal($"{nameof(IPatientCensusHandoffService.GetEncounterSummary)} returns null for EncounterId {_encounterModel.EncounterId}", null);
                    IsLoading = false;
                    return;
                }
            }

            // Summary results are applied before detail results. Each call appends to the existing
            // lists and does not clear them, so each successful load adds its cells after any
            // cells already present.
            var taskArr = taskListSummary.Select(x => x.Result).ToArray();
            for (int i = 0; i < taskArr.Length; i++)
            {
                SetupFactors(true, taskArr[i]);
            }

            var taskArrExpanded = taskListDetails.Select(x => x.Result).ToArray();
            for (int i = 0; i < taskArrExpanded.Length; i++)
            {
                SetupFactors(false, taskArrExpanded[i]);
            }
        }

        /// <summary>
        /// Builds the URL for a factor's circle image on the handoff API. The URL combines the
        /// user's API base URL, the encounter id, the factor name and the view's circle height.
        /// </summary>
        string MakeCircleUrl(string factorName)
        {
            return $"{_currentUser.HandoffApiUrl}/api/handoff/{_encounterModel.EncounterId}/{factorName}/circle?h={ClinicalSummaryView.ClinicalSummaryBasicCircleHeight}";
        }

        /// <summary>
        /// The chart covers colSpan - 1 columns plus the inner margins between those columns. For
        /// example, if colSpan is 3, the column width is 100 and the margin is 10, then gapCount is
        /// 2 and the width is 2*100 + 1*10 = 210.
        /// </summary>
        string MakeGraphUrl(string factorName, bool isSummary, int colSpan)
        {
            var gapCount = colSpan - 1;
            var graphWidth = (ClinicalSummaryView.ClinicalSummaryColumnWidth(isSummary) * gapCount) + (ClinicalSummaryView.ClinicalSummaryColumnInnerMargin * (gapCount - 1));
            return $"{_currentUser.HandoffApiUrl}/api/handoff/{_encounterModel.EncounterId}/{factorName}/chart?w={graphWidth}&h={ClinicalSummaryView.ClinicalSummaryGraphHeight}";
        }

        /// <summary>
        /// Converts one category response into one ClinicalSubCategory per panel and appends each
        /// one to the chosen dictionary under the response's own CategoryType. isSummary chooses
        /// both the target dictionary and the cell variant that CreateCell builds. Types not
        /// handled by the switch add nothing. The calls to First() and TimeStamp.Value below throw
        /// when the data is empty or missing, and GetData catches and logs those exceptions.
        /// </summary>
        void SetupFactors(bool isSummary, ClinicalSummaryCategoryModel clinicalSummaryCategoryModel)
        {
            var dict = isSummary ? _summaryCellDict : _expandedCellDict;
            var type = clinicalSummaryCategoryModel.CategoryType;

            switch (type)
            {
                case ClinicalSummaryCategoryTypeDto.CodeStatus:
                    foreach (var panel in clinicalSummaryCategoryModel.Panels)
                    {
                        var cell = new ClinicalSubCategory(type)
                        {
                            Title = panel.Name
                        };

                        // Only the panel's first factor group is read, and its name decides which
                        // of the four branches builds the cells.
                        var factorGroup = panel.FactorGroups.First();
                        if (factorGroup.Name == "Code Status")
                        {
                            var cs = (ClinicalCellCodeStatus)ClinicalCell.CreateCell(type, ClinicalCellType.CodeStatus, isSummary);
                            // Each factor's Value is passed to SetUncrossed before the header is
                            // chosen. The header checks factor names in priority order. "All"
                            // gives Full Code even when DoNotResuscitate is also present. Any
                            // other non-empty set gives Partial, and no factors give an empty
                            // header.
                            foreach (var factor in factorGroup.Factors)
                            {
                                cs.SetUncrossed(factor.Value);
                            }
                            if (factorGroup.Factors.Where(a => a.Name == "All").Any())
                            {
                                cs.Header = "Full Code";
                            }
                            else if (factorGroup.Factors.Where(a => a.Name == "DoNotResuscitate").Any())
                            {
                                cs.Header = "Do Not Resuscitate";
                            }
                            else if (factorGroup.Factors.Any())
                            {
                                cs.Header = $"Partial";
                            }
                            else
                            {
                                cs.Header = "";
                            }
                            cell.InnerCells.Add(cs);
                        }
                        else if (factorGroup.Name.Contains("Dietary"))
                        {
                            var cs = (ClinicalCellGraphic)ClinicalCell.CreateCell(type, ClinicalCellType.Graphic, isSummary);
                            // Only the first factor's value counts and is compared
                            // case-insensitively. Any value other than liquid or modified, for
                            // example "Soft", is shown as Regular.
                            var factor = factorGroup.Factors.First();
                            if (factor.Value.ToLower() == "liquid")
                            {
                                cs.Text = "Liquid";
                                cs.Image = "clinicalsummary_diet_liquid";
                            }
                            else if (factor.Value.ToLower() == "modified")
                            {
                                cs.Text = "Modified";
                                cs.Image = "clinicalsummary_diet_modified";
                            }
                            else
                            {
                                cs.Text = "Regular";
                                cs.Image = "clinicalsummary_diet_regular";
                            }
                            cell.InnerCells.Add(cs);
                        }
                        else if (factorGroup.Name == "Telemetry Status")
                        {
                            // The cell always reads Yes with the telemetry icon, whatever the
                            // group's factors hold.
                            var cs = (ClinicalCellGraphic)ClinicalCell.CreateCell(type, ClinicalCellType.Graphic, isSummary);
                            cs.Text = "Yes";
                            cs.Image = "clinicalsummary_telemetry_icon";
                            cell.InnerCells.Add(cs);
                        }
                        else
                        {
                            // Any other group produces one circle per factor. Each circle has its
                            // own image URL built from the factor name.
                            foreach (var factor in factorGroup.Factors)
                            {
                                var cs = (ClinicalCellBasicCircle)ClinicalCell.CreateCell(type, ClinicalCellType.BasicCircle, isSummary);
                                cs.Text = factor.Name;
                                cs.TimeStamp = factor.TimeStamp.Value;
                                cs.ImageURL = MakeCircleUrl(factor.Name);
                                cell.InnerCells.Add(cs);
                            }
                        }

                        dict[type].Add(cell);
                    }
                    break;

                case ClinicalSummaryCategoryTypeDto.History:
                    foreach (var panel in clinicalSummaryCategoryModel.Panels)
                    {
                        var cell = new ClinicalSubCategory(type)
                        {
                            Title = panel.Name
                        };
                        // Creates one history text cell per factor of the first group, showing the
                        // factor's Value.
                        foreach (var factor in panel.FactorGroups.First().Factors)
                        {
                            var blank = (ClinicalCellHistory)ClinicalCell.CreateCell(type, ClinicalCellType.History, isSummary);
                            blank.Text = factor.Value;
                            cell.InnerCells.Add(blank);
                        }
                        dict[type].Add(cell);
                    }

                    break;

                case ClinicalSummaryCategoryTypeDto.Precautions:
                    foreach (var panel in clinicalSummaryCategoryModel.Panels)
                    {
                        var cell = new ClinicalSubCategory(type)
                        {
                            Title = panel.Name
                        };
                        foreach (var factor in panel.FactorGroups.First().Factors)
                        {
                            var value = factor.Value;
                            // A contact precaution produces two graphics, a gown and gloves, and
                            // both are labelled Contact. Every other value produces one graphic.
                            if (value.ToLower() == "contact")
                            {
                                var cs = (ClinicalCellGraphic)ClinicalCell.CreateCell(type, ClinicalCellType.Graphic, isSummary);
                                cs.Text = "Contact";
                                cs.Image = $"clinicalsummary_gown";
                                cell.InnerCells.Add(cs);

                                var cs2 = (ClinicalCellGraphic)ClinicalCell.CreateCell(type, ClinicalCellType.Graphic, isSummary);
                                cs2.Text = "Contact";
                                cs2.Image = $"clinicalsummary_gloves";
                                cell.InnerCells.Add(cs2);

                            }
                            else
                            {
                                var cs = (ClinicalCellGraphic)ClinicalCell.CreateCell(type, ClinicalCellType.Graphic, isSummary);
                                // Inserts a space before each capital letter that is not at the
                                // start of a word. For example, "DropletAirborne" becomes "Droplet
                                // Airborne".
                                cs.Text = Regex.Replace(value, "(\\B[A-Z])", " $1");

                                try
                                {
                                    // The image name is the value in lower case with its spaces
                                    // removed. For example, "Reverse Isolation" gives
                                    // clinicalsummary_reverseisolation. If building the name
                                    // throws, a warning is logged and the cell is still added
                                    // without an image.
                                    cs.Image = $"clinicalsummary_{value.ToLower().Replace(" ", "")}";
                                }
                                catch
                                {
                                    _logger.LogWarning("Precautions image failed name: " + factor.Name + " value: " + value);
                                }
                                cell.InnerCells.Add(cs);
                            }

                        }
                        dict[type].Add(cell);
                    }

                    break;

                case ClinicalSummaryCategoryTypeDto.Activity:
                    foreach (var panel in clinicalSummaryCategoryModel.Panels)
                    {
                        // Activity subcategories have no title. The panel name is not used here,
                        // unlike in Vitals.
                        var cell = new ClinicalSubCategory(type)
                        {
                            Title = null
                        };
                        foreach (var factorGroup in panel.FactorGroups)
                        {
                            // Only the first factor of each group becomes a cell, so a panel
                            // yields one circle per factor group. The expanded form uses the
                            // stacked circle variant and adds a chart URL.
                            var factor = factorGroup.Factors.First();
                            var cs = (ClinicalCellBasicCircle)ClinicalCell.CreateCell(type, isSummary ? ClinicalCellType.BasicCircle : ClinicalCellType.BasicCircleStacked, isSummary);
                            cs.Text = factor.Name;
                            cs.TimeStamp = factor.TimeStamp.Value;
                            cs.ImageURL = MakeCircleUrl(factor.Name);
                            if (!isSummary)
                            {
                                // The chart width comes from the column span that CreateCell gave
                                // this cell, so the span must be set before this call.
                                cs.GraphURL = MakeGraphUrl(factor.Name, isSummary, cs.ColumnSpan);
                            }
                            cell.InnerCells.Add(cs);
                        }
                        dict[type].Add(cell);
                    }

                    break;

                case ClinicalSummaryCategoryTypeDto.Vitals:
                    foreach (var panel in clinicalSummaryCategoryModel.Panels)
                    {
                        var cell = new ClinicalSubCategory(type)
                        {
                            Title = panel.Name
                        };
                        // Mirrors Activity, except the subcategory keeps the panel name as its
                        // title.
                        foreach (var factorGroup in panel.FactorGroups)
                        {
                            var factor = factorGroup.Factors.First();
                            var cs = (ClinicalCellBasicCircle)ClinicalCell.CreateCell(type, isSummary ? ClinicalCellType.BasicCircle : ClinicalCellType.BasicCircleStacked, isSummary);
                            cs.Text = factor.Name;
                            cs.TimeStamp = factor.TimeStamp.Value;
                            cs.ImageURL = MakeCircleUrl(factor.Name);
                            if (!isSummary)
                            {
                                cs.GraphURL = MakeGraphUrl(factor.Name, isSummary, cs.ColumnSpan);
                            }
                            cell.InnerCells.Add(cs);
                        }
                        dict[type].Add(cell);
                    }

                    break;

                case ClinicalSummaryCategoryTypeDto.OrdersSummary:
                    foreach (var panel in clinicalSummaryCategoryModel.Panels)
                    {
                        var cell = new ClinicalSubCategory(type)
                        {
                            Title = null
                        };
                        foreach (var factor in panel.FactorGroups.First().Factors)
                        {
                            // The summary form shows only a title, made of the name and value
                            // joined by a space, plus an order-type icon. The expanded form adds
                            // the status as a header, the instructions and a timestamp.
                            if (isSummary)
                            {
                                var cs = (ClinicalCellOrderSummary)ClinicalCell.CreateCell(type, ClinicalCellType.OrdersSummary, isSummary);
                                cs.Title = factor.Name + " " + factor.Value;
                                try
                                {
                                    // The icon name is the lower-cased OrderType. If OrderType is
                                    // null, ToLower throws, a warning is logged and the cell is
                                    // added without an image.
                                    cs.Image = $"clinicalsummary_orders_{factor.OrderType.ToLower()}";
                                }
                                catch
                                {
                                    _logger.LogWarning("OrdersFull image failed name: " + factor.Name + " OrderType: " + factor.OrderType);
                                }
                                cell.InnerCells.Add(cs);
                            }
                            else
                            {
                                var cs = (ClinicalCellOrderFull)ClinicalCell.CreateCell(type, ClinicalCellType.OrdersFull, isSummary);
                                cs.Title = factor.Name + " " + factor.Value;
                                cs.FullTextHeader = factor.Status;
                                cs.FullText = factor.Instructions;
                                // Every detailed order must carry a timestamp. Value on an empty
                                // timestamp throws, and the exception ends SetupFactors for this
                                // response.
                                cs.TimeStamp = factor.TimeStamp.Value;

                                try
                                {
                                    cs.Image = $"clinicalsummary_orders_{factor.OrderType.ToLower()}";
                                }
                                catch
                                {
                                    _logger.LogWarning("OrdersFull image failed name: " + factor.Name + " OrderType: " + factor.OrderType);
                                }
                                cell.InnerCells.Add(cs);
                            }
                        }
                        dict[type].Add(cell);
                    }
                    break;

                case ClinicalSummaryCategoryTypeDto.PCPConsult:
                    foreach (var panel in clinicalSummaryCategoryModel.Panels)
                    {
                        var cell = new ClinicalSubCategory(type)
                        {
                            Title = panel.Name
                        };
                        // Each factor becomes a note showing its submitter as the header, its
                        // Value as the body text and its timestamp.
                        foreach (var factor in panel.FactorGroups.First().Factors)
                        {
                            var cs = (ClinicalCellNote)ClinicalCell.CreateCell(type, ClinicalCellType.Note, isSummary);
                            cs.FullTextHeader = factor.Submitter;
                            cs.FullText = factor.Value;
                            cs.TimeStamp = factor.TimeStamp.Value;
                            cell.InnerCells.Add(cs);
                        }
                        dict[type].Add(cell);
                    }
                    break;
            }
        }

        public override void Dispose()
        {
        }
    }
}
