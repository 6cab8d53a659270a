/*
 * Code-status cell for the clinical summary, spanning three columns. It keeps three parallel lists
 * of labels, image names and crossed flags. All four items start crossed under the fixed header
 * "Full Code". SetUncrossed clears the flag of the first label that matches a name.
 */
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalCellCodeStatus : ClinicalCell
    {
        public override ClinicalCellType ClinicalCellType => ClinicalCellType.CodeStatus;

        public override int ColumnSpan => 3;

        public string Header { get; set; }
        /// <summary>
        /// Index i in Text, Image and IsCrossed describes the same item, so the three lists must
        /// keep the same order and length; only the constructor assigns them.
        /// </summary>
        public List<string> Text { get; private set; }
        public List<string> Image { get; private set; }
        public List<bool> IsCrossed { get; private set; }          

        public ClinicalCellCodeStatus(ClinicalSummaryCategoryTypeDto category, bool isSummary) : base(isSummary)
        {
            Header = "Full Code";
            Category = category;

            Text = new List<string>
            {
                "Chest",
                "Defibrillator",
                "Intubation",
                "Medication"
            };

            Image = new List<string>
            {
                "clinicalsummary_code_chest",
                "clinicalsummary_code_defib",
                "clinicalsummary_code_intube",
                "clinicalsummary_code_meds"
            };

            IsCrossed = new List<bool>
            {
                true,
                true,
                true,
                true
            };
        }

        /// <summary>
        /// Compares after lowercasing both sides, e.g. "DEFIBRILLATOR" clears index 1. An unknown
        /// name changes nothing, a null name throws on ToLower, and no member sets a flag back to
        /// crossed.
        /// </summary>
        public void SetUncrossed(string name)
        {
            for (int i = 0; i < Text.Count; i++)
            {
                if (name.ToLower() == Text[i].ToLower())
                {
                    IsCrossed[i] = false;
                    break;
                }
            }
        }
    }
}
