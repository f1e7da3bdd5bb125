/*
 * Returns the Index view by convention and passes it no model.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace dyscalculia_api_f4.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
