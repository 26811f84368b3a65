/*
 * Declares an empty generic List<T> type inside the MaterialManagement namespace.
 */
using System.ComponentModel.DataAnnotations;

namespace GalsaTo.Controllers.MaterialManagement
{
    internal class List<T>
    {
    }
}
