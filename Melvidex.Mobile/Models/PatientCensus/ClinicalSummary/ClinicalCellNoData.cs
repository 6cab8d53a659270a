/*
 * Placeholder clinical cell for a category without data, with a ColumnSpan of -1. ShowExpandedView
 * raises RequestExpandedView so that subscribers can open an expanded view.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalCellNoData : ClinicalCell
    {
        public override ClinicalCellType ClinicalCellType => ClinicalCellType.NoData;

        public override int ColumnSpan => -1;

        public event EventHandler RequestExpandedView;

        private void InvokeRequestExpandedView()
        {
            // With no subscriber, the call does nothing; otherwise the handlers receive this cell
            // and EventArgs.Empty.
            if (RequestExpandedView != null)
            {
                RequestExpandedView(this, EventArgs.Empty);
            }
        }

        public void ShowExpandedView()
        {
            InvokeRequestExpandedView();
        }

        public ClinicalCellNoData(ClinicalSummaryCategoryTypeDto category, bool isSummary) : base(isSummary)
        {
            Category = category;
        }
    }
}
