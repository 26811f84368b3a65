using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GalsaTo
{
    public static class CorsMiddlewareExtensions
    {
        public static IApplicationBuilder UseCorsMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<CorsMiddleware>();
        }
    }
}
