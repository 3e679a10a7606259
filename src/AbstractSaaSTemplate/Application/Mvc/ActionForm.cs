/*
 * Empty form class with only a parameterless constructor and no data.
 */
namespace AbstractSaaSTemplate.Application.Mvc
{
    public class ActionForm
    {
        public ActionForm()
        {
        }
    }
}
