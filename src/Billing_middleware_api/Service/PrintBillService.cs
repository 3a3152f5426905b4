/*
 * Renders request HTML to PDF by running the wkhtmltopdf executable from the app's base directory.
 * PdfPreview wraps the body and header fragments in complete HTML pages, then
 * GeneratePdfFromHtmlAndJson writes both to temp files, runs the tool with the header page as a
 * repeated page header and a page-count footer, and reads back the output file. The temp files are
 * deleted whether generation succeeds or throws. No state is held between calls, so Dispose has
 * nothing to release.
 */
using Billing_middleware_api.Modal;
using Billing_middleware_api.Repository;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Billing_middleware_api.Service
{
    public class PrintBillService : PrintBillRepository, IDisposable
    {
        public void Dispose() { }
        public async Task<byte[]> PdfPreview(Commonconstrians data)
        {
            // The title arguments only fill each page's title element; the fragments go into the
            // body templates as given.
            string wrappedBody = WrapBody(data.html, "PDF Body");
            string wrappedHeader = WrapHeader(data.header_data, "PDF Header");
            return GeneratePdfFromHtmlAndJson(wrappedBody, wrappedHeader);
        }
     public byte[] GeneratePdfFromHtmlAndJson(string wrappedBodyHtml, string wrappedHeaderHtml)
    {
        // Path to wkhtmltopdf executable (published in your app folder)
        string wkhtmltopdfPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wkhtmltopdf", "bin", "wkhtmltopdf.exe");

        // Output PDF file path (temporary)
        string outputPdfPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + "_output.pdf");

        // Write wrapped HTML to temp files
        string bodyFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + "_body.html");
        // Each temp path carries a fresh GUID, so concurrent requests write separate files.
        string headerFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + "_header.html");

        // Both files must exist before the process starts, because wkhtmltopdf loads them by path.
        File.WriteAllText(bodyFilePath, wrappedBodyHtml);
        File.WriteAllText(headerFilePath, wrappedHeaderHtml);

        // Construct arguments for wkhtmltopdf
        // Pages may only load their own files from disk, not other local files, run no scripts
        // and fetch nothing from the network: their requests go to a proxy on a closed local port
        string arguments = $"--disable-javascript --proxy socks5://127.0.0.1:1 --disable-local-file-access --allow \"{bodyFilePath}\" --allow \"{headerFilePath}\" --footer-left \"Page [page] of [toPage]\" --footer-font-size 10 --header-html \"{headerFilePath}\" --margin-top 50mm   --margin-bottom 20mm \"{bodyFilePath}\" \"{outputPdfPath}\"";
        // Run wkhtmltopdf process
        using var process = new Process
        {
            StartInfo = new ProcessStartInfo
            {
                FileName = wkhtmltopdfPath,
                Arguments = arguments,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            }
        };
        // Assigned only on success; a failed run throws before the return, after the finally block
        // has cleaned up.
        byte[] pdfBytes;
        try
        {
            process.Start();
            // Drain both pipes while it runs, so that it never blocks on a full one
            _ = process.StandardOutput.ReadToEndAsync();
            // Stderr is read to its end here, which returns once the process closes the stream,
            // and the text is kept for the failure message.
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                // A non-zero exit becomes a plain Exception carrying stderr, which the controller
                // action does not catch.
                throw new Exception("PDF generation failed: " + error);
            }

            // Read generated PDF file bytes
            pdfBytes = File.ReadAllBytes(outputPdfPath);
        }
        finally
        {
            // Cleanup
            File.Delete(bodyFilePath);
            File.Delete(headerFilePath);
            // Deleting the output also runs after a failed run; File.Delete does not throw when
            // the file was never created.
            File.Delete(outputPdfPath);
        }

        return pdfBytes;
    }

    /// <summary>
    /// Builds the page passed as --header-html, which wkhtmltopdf draws in the 50mm top margin of
    /// each page; the fragment sits in a 15px div with its own top margin and side padding.
    /// </summary>
    public static string WrapHeader(string innerHtml, string title = "Document")
        {
            return $@"
                <!DOCTYPE html>
                <html>
                <head>
                    <meta charset='UTF-8'>
                    <title>{title}</title>
                   <style>@page {{ size: A4;}} div#header {{ -webkit-print-color-adjust: exact; }}  </style>
                </head>
                <body>

             <div style='font-size: 15px; margin-top: 90px;padding-left: 60.5905511811px; padding-right: 60.5905511811px; margin-bottom: 15px;letter-spacing: 1px;font-family:Book Antiqua, Arial, sans-serif; margin-bottom: 15px !important;'>{innerHtml}</div>

                </body>
                </html>";
        }

        /// <summary>
        /// Builds the main document: A4 page size, a default font stack and a 16px div with 75.59px
        /// side padding around the fragment; doubled braces produce literal CSS braces in the
        /// interpolated string.
        /// </summary>
        public static string WrapBody(string innerHtml, string title = "Document")
        {
            return $@"
        <!DOCTYPE html>
        <html>
        <head>
            <meta charset='UTF-8'>
            <title>{title}</title>
            <style>
                body {{
                    font-family: Book Antiqua,Arial, sans-serif;
                    color: #000;
                }}
                b, strong {{
                    letter-spacing: 0px;
                }}
                @page {{ size: A4; }}
                div#header {{ -webkit-print-color-adjust: exact; }}
            </style>
        </head>
        <body>
            <div style='font-size: 16px; padding-left: 75.59px; padding-right: 75.59px; letter-spacing: 0.1em;'>
                {innerHtml}
            </div>
        </body>
        </html>";
        }

    }
}
