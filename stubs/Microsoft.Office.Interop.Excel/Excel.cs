// Stand-in for Microsoft.Office.Interop.Excel (needs Windows with Excel; not served on NuGet): the members that
// JobCardController calls, doing the work with EPPlus. A workbook is kept as an .xlsx package whatever format
// SaveAs names. A Windows path (D:\New\book.xls) stands for the file of that name in the working directory, where
// .NET on Linux reads the same path back; opening a workbook that is not there starts a new one with "Sheet1".
using OfficeOpenXml;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlWorkbookDefault = 51, xlExcel8 = 56 }

    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, params object[] options)
        {
            var file = Workbook.Local(Filename);
            var package = file.Exists ? new ExcelPackage(file) : new ExcelPackage();
            if (package.Workbook.Worksheets.Count == 0)
                package.Workbook.Worksheets.Add("Sheet1");
            return new Workbook(package);
        }
    }

    public class Workbook
    {
        private readonly ExcelPackage package;

        public Workbook(ExcelPackage package)
        {
            this.package = package;
            Worksheets = new Sheets(package.Workbook.Worksheets);
        }

        public Sheets Worksheets { get; }

        public void SaveAs(object Filename, params object[] options)
        {
            package.SaveAs(Local((string)Filename));
        }

        public void Close(params object[] options)
        {
            package.Dispose();
        }

        internal static FileInfo Local(string path)
        {
            return new FileInfo(path.Contains('\\') ? path.Substring(path.LastIndexOf('\\') + 1) : path);
        }
    }

    public class Sheets
    {
        private readonly ExcelWorksheets worksheets;

        public Sheets(ExcelWorksheets worksheets)
        {
            this.worksheets = worksheets;
        }

        public object get_Item(object Index)
        {
            var sheet = Index is string name ? worksheets[name] : worksheets[System.Convert.ToInt32(Index)];
            return sheet == null ? throw new ArgumentException($"No worksheet {Index}") : new Worksheet(sheet);
        }
    }

    public class Worksheet
    {
        private readonly ExcelWorksheet sheet;

        public Worksheet(ExcelWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range Cells => new Range(sheet.Cells);

        public Range UsedRange => new Range(sheet.Dimension == null ? sheet.Cells["A1"] : sheet.Cells[sheet.Dimension.Address]);
    }

    public class Range
    {
        private readonly ExcelRange range;

        public Range(ExcelRange range)
        {
            this.range = range;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get => range[System.Convert.ToInt32(RowIndex), System.Convert.ToInt32(ColumnIndex)].Value;
            set => range[System.Convert.ToInt32(RowIndex), System.Convert.ToInt32(ColumnIndex)].Value = value;
        }
    }
}
