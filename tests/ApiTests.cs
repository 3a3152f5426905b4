/*
 * Integration tests that run the API in memory through a shared WebApplicationFactory and call the
 * PDF preview endpoint over HTTP, with a fresh client per test. One test switches the host to
 * Development to reach the Swagger document. The rest check the PDF response headers and leading
 * bytes, that rendering neither runs scripts nor fetches remote resources, that a long bill
 * finishes in time, that an empty body gets 400, and the CORS header.
 */
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Billing_middleware_api.Tests;

/// <summary>
/// IClassFixture shares one factory, and so one in-memory server, across every test in this class.
/// </summary>
public class ApiTests : IClassFixture<WebApplicationFactory<Program>>
{
    private readonly WebApplicationFactory<Program> factory;

    public ApiTests(WebApplicationFactory<Program> factory) => this.factory = factory;

    private static StringContent Json(string body) => new(body, Encoding.UTF8, "application/json");

    [Fact]
    public async Task SwaggerInDevelopmentListsPdfPreview()
    {
        var client = factory.WithWebHostBuilder(b => b.UseEnvironment("Development")).CreateClient();
        var json = await client.GetStringAsync("/swagger/v1/swagger.json");
        Assert.Contains("\"/PrintBill/PdfPreviewbyHandler\"", json);
    }

    [Fact]
    public async Task PdfPreviewReturnsThePdfOfTheBill()
    {
        var response = await factory.CreateClient().PostAsync("/PrintBill/PdfPreviewbyHandler",
            Json("{\"html\":\"<p>Total 42</p><p>Item B</p>\",\"header_data\":\"ACME\",\"pdfname\":\"bill1\"}"));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("application/pdf", response.Content.Headers.ContentType?.MediaType);
        Assert.Equal("bill1.pdf", response.Content.Headers.ContentDisposition?.FileNameStar);
        var bytes = await response.Content.ReadAsByteArrayAsync();
        // A PDF file begins with the %PDF header, so the first four bytes show the body is a PDF
        // rather than an error page.
        Assert.Equal("%PDF", Encoding.ASCII.GetString(bytes, 0, 4));
    }

    [Fact]
    public async Task PdfPreviewRunsNoScriptAndFetchesNothing()
    {
        // Port 0 lets the OS pick a free port; any connection to it, such as the renderer loading
        // the image, sets fetched.
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var fetched = false;
        _ = Task.Run(() => { while (true) { listener.AcceptTcpClient().Close(); fetched = true; } });
        // If the script ran, its page-break-before paragraph would add a second page, so exactly
        // one /Type /Page match shows it did not; \b keeps /Type /Pages from matching.
        var html = $"<p>Total 42</p><img src='http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/logo.png'>" +
            "<script>document.write(\"<p style='page-break-before: always'>Item B</p>\")</script>";

        var response = await factory.CreateClient().PostAsJsonAsync("/PrintBill/PdfPreviewbyHandler",
            new { html, header_data = "ACME", pdfname = "bill1" });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.False(fetched);
        // Latin1 maps each byte to one char, so the binary PDF can be searched as text.
        var pdf = Encoding.Latin1.GetString(await response.Content.ReadAsByteArrayAsync());
        Assert.Single(Regex.Matches(pdf, @"/Type /Page\b"));
    }

    [Fact]
    public async Task PdfPreviewOfALongBillWithManyWarningsDoesNotHang()
    {
        var html = string.Concat(Enumerable.Range(0, 2000).Select(i => $"<p><img src='http://localhost/item{i}.png'> Item {i}</p>"));
        // WaitAsync fails the test after 60 seconds instead of letting a stuck render hang the
        // run.
        var response = await Task.Run(() => factory.CreateClient().PostAsJsonAsync("/PrintBill/PdfPreviewbyHandler",
            new { html, header_data = "ACME", pdfname = "long" })).WaitAsync(TimeSpan.FromSeconds(60));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
    }

    [Fact]
    public async Task PdfPreviewRejectsAnEmptyBody()
    {
        var response = await factory.CreateClient().PostAsync("/PrintBill/PdfPreviewbyHandler", Json(""));
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    }

    [Fact]
    public async Task AnyOriginIsAllowed()
    {
        var request = new HttpRequestMessage(HttpMethod.Post, "/PrintBill/PdfPreviewbyHandler") { Content = Json("") };
        // Sending an Origin header makes this a cross-origin request; the empty body means only
        // the CORS header is checked, not the status.
        request.Headers.Add("Origin", "http://example.test");
        var response = await factory.CreateClient().SendAsync(request);
        Assert.Equal("*", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
    }
}
