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
            
            DataTable dataTable = new DataTable(typeof(T).Name);
            
           
            PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in Props)
            {
                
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
    }
}
