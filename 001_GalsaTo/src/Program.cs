/*
 * Sets up the web host with MVC controllers, an any-origin CORS policy and in-memory session, then
 * stores the database connection string statically before serving.
 */
using GalsaTo;
using GalsaTo.DataAccess;

var builder = WebApplication.CreateBuilder(args);
builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true);
builder.Services.AddControllersWithViews();
builder.Services.AddCors(options => options.AddPolicy("AllowAnyOrigin", policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
builder.Services.AddDistributedMemoryCache();
builder.Services.AddSession();

var app = builder.Build();
// Set before app.Run, because DataMgr.GetConnection reads this value on each call.
DataMgr.ConnectionString = app.Configuration.GetConnectionString("GalsaTo");

app.UseCorsMiddleware();
app.UseStaticFiles();
app.UseRouting();
app.UseCors();
app.UseSession();
app.MapControllers();
app.MapControllerRoute("default", "{controller}/{action=Index}/{id?}");
app.Run();
