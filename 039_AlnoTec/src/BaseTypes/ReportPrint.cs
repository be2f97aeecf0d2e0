/*
 * Collects report entries under a fixed name, keeping them in insertion order in the list that the
 * Report property exposes, so callers can also change that list directly.
 */
using System.Collections.Generic;

namespace AlnoTec.BaseTypes
{
    public class ReportPrint
    {
        private readonly string _reportName;
        private readonly List<IPrintReport> _report;

        public string ReportName
        {
            get { return _reportName; }
        }

        public List<IPrintReport> Report
        {
            get { return _report; }
        }

        public ReportPrint(string reportName)
        {
            _reportName = reportName;
            // Capacity 30 only presizes the list; more entries still fit.
            _report = new List<IPrintReport>(30);
        }

        public void Add(IPrintReport print)
        {            
            _report.Add(print);
        }
    }
}
