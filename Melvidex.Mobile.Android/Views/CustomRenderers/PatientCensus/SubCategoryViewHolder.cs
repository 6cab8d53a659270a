/*
 * Builds and positions the Android views for one clinical summary subcategory: a white base
 * container holding an optional coloured title header and an absolute-layout container with one
 * cell view per inner cell. The constructor creates the view tree. MeasureColumnSpan then works
 * out how many grid columns the block occupies, partly from the header label's current width, so
 * it gives a meaningful result only after that label has been measured. LayoutView places the
 * cells row by row on the column grid and sizes the block, using the Column and ColumnSpan values
 * already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus.ClinicalCells;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    public class SubCategoryViewHolder
    {
        #region Properties

        public WelneRa.Api.Contract.Enums.ClinicalSummaryCategoryTypeDto Category { get; private set; }
        public ClinicalSubCategory Subcategory { get; private set; }

        private readonly bool _isSummary;
        /// <summary>
        /// Stored from the constructor and exposed through IsEmpty; the layout code here does not
        /// read it.
        /// </summary>
        private readonly bool _isEmpty;

        public bool IsEmpty => _isEmpty;

        public AbsoluteLayout BaseView { get; set; }
        public RelativeLayout Header { get; set; }
        public TextView HeaderLabel { get; set; }
        public AbsoluteLayout CellContainerView { get; set; }
        public List<RelativeLayout> Cells { get; set; }

        public int Column { get; set; }
        /// <summary>
        /// Left offset of the block's starting column, one column width plus one inner margin per
        /// preceding column; e.g. Column 2 with width 100 and margin 8 gives 216.
        /// </summary>
        public int ColumnXDP => Column * ClinicalSummaryView.ClinicalSummaryColumnWidth(_isSummary) + Column * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin;
        public int Row { get; set; }
        public int Height { get; set; }
        public int ColumnSpan { get; private set; }
        /// <summary>
        /// Width of the spanned columns plus the gaps between them; e.g. span 3 with width 100 and
        /// margin 8 gives 316.
        /// </summary>
        public int ColumnSpanDP => ColumnSpan * ClinicalSummaryView.ClinicalSummaryColumnWidth(_isSummary) + (ColumnSpan - 1) * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin;

        #endregion

        public SubCategoryViewHolder(Context context, bool isSummary, ClinicalSubCategory subcategory, bool isEmpty = false)
        {
            _isSummary = isSummary;
            _isEmpty = isEmpty;

            Subcategory = subcategory;
            Category = subcategory.Category;
            Cells = new List<RelativeLayout>();

            // Base View
            BaseView = new AbsoluteLayout(context);
            BaseView.SetBackgroundColor(Xamarin.Forms.Color.White.ToAndroid());

            // Header
            Header = new RelativeLayout(context);
            Header.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(subcategory.Category, ClinicalSummaryView.HeaderType.DarkHeader).ToAndroid());

            // The header is always created and coloured, and LayoutView still assigns its layout
            // params, but it joins the view tree only when the title is visible.
            if (Subcategory.TitleVisible)
                BaseView.AddView(Header);

            HeaderLabel = new TextView(context)
            {
                Text = subcategory.Title
            };

            HeaderLabel.SetTextColor(Xamarin.Forms.Color.White.ToAndroid());
            HeaderLabel.SetTypeface(FontResources.ClinicalHeaderFont.ToTypeface(), TypefaceStyle.Normal);

            var headerLabelLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            headerLabelLayoutParams.AddRule(LayoutRules.CenterInParent);
            Header.AddView(HeaderLabel, headerLabelLayoutParams);

            CellContainerView = new AbsoluteLayout(context);
            BaseView.AddView(CellContainerView);

            // Cells
            foreach (var c in subcategory.InnerCells)
            {
                // Cells[i] corresponds to InnerCells[i]; LayoutView pairs them by index.
                var cell = CellViewFactory.CreateCellView(context, c);
                Cells.Add(cell);

                CellContainerView.AddView(cell);
            }
        }

        public void MeasureColumnSpan()
        {
            // Columns needed to fit the title text; e.g. a 250-wide label with 100-wide columns
            // needs ceil(2.5) = 3. Before measurement the width is 0, so the clamp below raises
            // the result to 1.
            var minColumnSpan = Subcategory.TitleVisible ? (int)Math.Ceiling((double)HeaderLabel.Width / ClinicalSummaryView.ClinicalSummaryColumnWidth(_isSummary)) : 1;
            minColumnSpan = Math.Min(ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary), minColumnSpan);
            minColumnSpan = Math.Max(1, minColumnSpan);

            var totalColumnSpan = 0;

            foreach (var c in Subcategory.InnerCells)
            {
                // A negative span marks a full-width cell, so the whole block takes every column.
                if (c.ColumnSpan < 0)
                {
                    ColumnSpan = ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary);
                    return;
                }
                
                totalColumnSpan += c.ColumnSpan;

                // Once the summed spans fill a row, the block is full width; any further cells
                // wrap onto new rows in LayoutView.
                if (totalColumnSpan >= ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary))
                {
                    ColumnSpan = ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary);
                    return;
                }
            }

            // Otherwise the block takes the wider of the header's need and the cells' total; e.g.
            // two 1-column cells under a 3-column title give 3.
            ColumnSpan = Math.Max(minColumnSpan, totalColumnSpan);
        }

        public void LayoutView(int currentY)
        {
            // Space for the header is reserved only when the title is shown; the cell container
            // starts at this offset.
            var headerY = Subcategory.TitleVisible ? ClinicalSummaryView.HeaderHeight : 0;

            // Layout header
            AbsoluteLayout.LayoutParams headerLayoutParams = new AbsoluteLayout.LayoutParams(AbsoluteLayout.LayoutParams.MatchParent, headerY, 0, 0);
            Header.LayoutParameters = headerLayoutParams;
            // Layout cells

            var x = 0;
            var y = 0;
            var currentColumn = 0;
            var currentRow = 0;
            List<int> rowHeights = new List<int>();

            for (int i = 0; i < Subcategory.InnerCells.Count; i++)
            {
                var innerCell = Subcategory.InnerCells[i];
                var cell = Cells[i];

                // fill col rows
                if (currentRow >= rowHeights.Count)
                {
                    // -1 is a placeholder that the Math.Max below always replaces with the first
                    // cell's height in the row.
                    rowHeights.Add(-1);

                    // Starting a new row moves y down by the previous row's height, which already
                    // includes one inner margin.
                    if (currentRow > 0)
                        y = y + rowHeights[currentRow - 1];
                }

                x = currentColumn * ClinicalSummaryView.ClinicalSummaryColumnWidth(_isSummary) + currentColumn * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin;

                // A span of -1 makes the cell as wide as the full grid.
                var columnSpan = innerCell.ColumnSpan == -1 ? ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary) : innerCell.ColumnSpan;
                AbsoluteLayout.LayoutParams layoutParams = new AbsoluteLayout.LayoutParams(columnSpan * ClinicalSummaryView.ClinicalSummaryColumnWidth(_isSummary) + (columnSpan - 1) * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin, cell.Height, x, y);
                cell.LayoutParameters = layoutParams;

                // A row is as tall as its tallest cell plus one margin. cell.Height is the view's
                // current measured height.
                rowHeights[currentRow] = Math.Max(cell.Height + ClinicalSummaryView.ClinicalSummaryColumnInnerMargin, rowHeights[currentRow]);

                currentColumn += innerCell.ColumnSpan < 0 ? ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary) : innerCell.ColumnSpan;

                // A row ends when the column count is reached or passed; a cell that runs past the
                // last column is not split. E.g. with 3 columns, a 2-span cell at column 2 brings
                // the count to 4, so the next cell starts a new row.
                if (currentColumn >= ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary))
                {
                    currentColumn = 0;
                    currentRow++;
                }
            }

            // Drops the trailing margin of the last row; e.g. cell rows of 40 and 60 with margin 8
            // give 48 + 68 - 8 = 108.
            var cellBodyHeight = rowHeights.Sum() - ClinicalSummaryView.ClinicalSummaryColumnInnerMargin;

            // Layout AbsoluteLayout
            AbsoluteLayout.LayoutParams rowLayoutParams = new AbsoluteLayout.LayoutParams(ColumnSpanDP, headerY + cellBodyHeight, ClinicalSummaryView.ClinicalSummarySubCategoryOuterMargin + ColumnXDP, currentY + ClinicalSummaryView.ClinicalSummaryColumnInnerMargin);
            BaseView.LayoutParameters = rowLayoutParams;

            if (Cells.Count > 0)
            {
                AbsoluteLayout.LayoutParams cellContainerLayoutParams = new AbsoluteLayout.LayoutParams(ColumnSpanDP, cellBodyHeight, 0, headerY);
                CellContainerView.LayoutParameters = cellContainerLayoutParams;
            }
            else
            {
                // With no cells, the container gets a fixed placeholder height that depends on
                // summary or expanded mode.
                AbsoluteLayout.LayoutParams cellContainerLayoutParams = new AbsoluteLayout.LayoutParams(ColumnSpanDP, _isSummary ? ClinicalSummaryView.SummaryEmptyCategoryHeight : ClinicalSummaryView.ExpandedEmptyCategoryHeight, 0, headerY);
                CellContainerView.LayoutParameters = cellContainerLayoutParams;
            }

            // The reported height covers the header and the cell rows but not the top margin added
            // to currentY.
            Height = headerY + cellBodyHeight;
        }
    }
}
