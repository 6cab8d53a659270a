using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Services.Navigation
{
    public class PageStackRestoreData
    {
        public Type PageType { get; set; }
        /// <summary>
        /// Each entry pairs a string with any object; the list stays null unless the setter or the
        /// two-argument constructor supplies it.
        /// </summary>
        public List<Tuple<string, object>> ParamData { get; set; }


        public PageStackRestoreData()
        {}

        /// <summary>
        /// Leaves ParamData null, so readers must check before iterating.
        /// </summary>
        public PageStackRestoreData(Type pageType)
        {
            PageType = pageType;
        }

        public PageStackRestoreData(Type pageType, List<Tuple<string, object>> paramData)
        {
            PageType = pageType;
            // Stores the caller's list reference as given.
            ParamData = paramData;
        }
    }
}
