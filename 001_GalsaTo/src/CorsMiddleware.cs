/*
 * Middleware that sets Access-Control-Allow-Origin to * on every response, then passes the request
 * on unchanged.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GalsaTo
{
    // Lets any origin call the API.
    public class CorsMiddleware
    {
        private readonly RequestDelegate _next;

        public CorsMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public Task Invoke(HttpContext httpContext)
        {
            // Set before calling the next component, while the response headers can still change.
            httpContext.Response.Headers["Access-Control-Allow-Origin"] = "*";
            return _next(httpContext);
        }
    }

    public static class CorsMiddlewareExtensions
    {
        /// <summary>
        /// Registers the middleware at this point in the pipeline. Components added earlier that
        /// end the request never reach it.
        /// </summary>
        public static IApplicationBuilder UseCorsMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<CorsMiddleware>();
        }
    }
}
