/*
 * Serves one MVC page; its action renders the view named after the action.
 */
using Microsoft.AspNetCore.Mvc;

namespace GalsaTo.Controllers.PPC
{
    public class ModelMasterController : Controller
    {
        public IActionResult Index()
        {
            return View();
        }
    }
}
