using Billing_middleware_api.Repository;
using Billing_middleware_api.Service;
using System.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers();
builder.Services.AddEndpointsApiExplorer();
builder.Services.AddSwaggerGen();
// Register your repository/service
builder.Services.AddScoped<PrintBillRepository, PrintBillService>();
// Allow all origins (CORS fix)
builder.Services.AddCors(options =>
{
    // Any origin may call with any method and header. AllowAnyOrigin cannot be combined with
    // AllowCredentials.
    options.AddPolicy("AllowAll", policy =>
    {
        policy
            .AllowAnyOrigin()       // Allow all IPs and domains
            .AllowAnyMethod()       // Allow all HTTP methods
            .AllowAnyHeader();      // Allow any request headers
    });
});

var app = builder.Build();
// Placed before MapControllers so the policy applies to every controller endpoint.
app.UseCors("AllowAll");
// Swagger setup for development
if (app.Environment.IsDevelopment())
{
    // The Swagger document and UI are served only in the Development environment.
    app.UseSwagger();
    app.UseSwaggerUI();
}

// Optional: Redirect to HTTPS
app.UseHttpsRedirection();

// Authorization middleware (if needed)
app.UseAuthorization();

// Map controllers
app.MapControllers();

// Run the app on all network interfaces and port 7200
app.Run("http://*:7200");
