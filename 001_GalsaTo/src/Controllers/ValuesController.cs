/*
 * Serves a fixed list of report export formats from GET api/values, while the id, POST, PUT and
 * DELETE routes return a constant or have empty bodies.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace GalsaTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("AllowAnyOrigin")]
    public class ValuesController : ControllerBase
    {
        // GET api/values
        [HttpGet]
        public ActionResult Get()
        {
            // Lists ten formats, each an object with a name code and a display localizedName. The
            // JSON is written by hand, so quotes and commas must stay balanced when entries are
            // added.
            var availableReportFormats = "[" +
                                         "{ \"name\":\"PDF\",\"localizedName\":\"Acrobat(PDF) file\"}," +
                                         "{ \"name\":\"CSV\",\"localizedName\":\"CSV(comma delimited)\"}," +
                                         "{ \"name\":\"XLS\",\"localizedName\":\"Excel 97 - 2003\"}," +
                                         "{ \"name\":\"XLSX\",\"localizedName\":\"Excel Worksheet\"}," +
                                         "{ \"name\":\"PPTX\",\"localizedName\":\"PowerPoint Presentation\"}," +
                                         "{ \"name\":\"RTF\",\"localizedName\":\"Rich Text Format\"}," +
                                         "{ \"name\":\"IMAGE\",\"localizedName\":\"TIFF file\"}," +
                                         "{ \"name\":\"MHTML\",\"localizedName\":\"Web Archive\"}," +
                                         "{ \"name\":\"DOCX\",\"localizedName\":\"Word Document\"}," +
                                         "{ \"name\":\"XPS\",\"localizedName\":\"XPS Document\"}]";

            // Content sends the string as is with an application/json type, which avoids a second
            // serialization that would turn the array into one quoted string.
            return Content(availableReportFormats, "application/json");
        }

        // GET api/values/5
        [HttpGet("{id}")]
        public ActionResult<string> Get(int id)
        {
            // Returns "value" for any id without looking anything up.
            return "value";
        }

        // POST api/values
        [HttpPost]
        public void Post([FromBody] string value)
        {
        }

        // PUT api/values/5
        [HttpPut("{id}")]
        public void Put(int id, [FromBody] string value)
        {
        }

        // DELETE api/values/5
        [HttpDelete("{id}")]
        public void Delete(int id)
        {
        }
    }
}
