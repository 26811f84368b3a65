/*
 * Turns a list of objects into a DataTable by reflection, and checks whether a path still sits
 * under a root folder once both are resolved to full paths. The two helpers share no state.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace GalsaTo
{
    public class CommonFunctions
    {
        public DataTable ToDataTable<T>(List<T> items)
        {
            
            // The table takes the type's short name. Values are filled by the same index as the
            // columns, so each value lands in the column for its property.
            DataTable dataTable = new DataTable(typeof(T).Name);
            
           
            PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in Props)
            {
                
                // The column is added by name only, so it gets DataColumn's default type, string.
                dataTable.Columns.Add(prop.Name);
            }
            
            foreach (T item in items)
            {
                var values = new object[Props.Length];
                for (var i = 0; i < Props.Length; i++)
                {
                    
                    values[i] = Props[i].GetValue(item, null);
                }

                dataTable.Rows.Add(values);
            }
           

            return dataTable;
        }

        // Whether path, once resolved, is the folder root or lies below it (the uploads and downloads keep their files under QuamelinImages/).
        public static bool IsInsideFolder(string root, string path)
        {
            // Trailing separators are trimmed and exactly one is appended. So root C:\data\img
            // matches C:\data\img\a.png but not C:\data\imgX\a.png.
            string fullRoot = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullRoot, StringComparison.Ordinal)
                || (fullPath + Path.DirectorySeparatorChar).Equals(fullRoot, StringComparison.Ordinal);
        }
    }
}
