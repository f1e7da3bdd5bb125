/*
 * Adds a global MVC filter that renders an error view when actions throw.
 */
using System.Web;
using System.Web.Mvc;

namespace dyscalculia_api_f4
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
