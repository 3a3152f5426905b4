/*
 * Exposes POST /PrintBill/PdfPreviewbyHandler, which hands the JSON body to the injected PDF
 * repository and returns the bytes it produces as a PDF file download.
 */
using Billing_middleware_api.Modal;
using Billing_middleware_api.Repository;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Billing_middleware_api.Controllers;

[ApiController]
[Route("[controller]")]
public class PrintBillController : Controller
{
    public readonly PrintBillRepository PrintBillRepository;
    public PrintBillController(PrintBillRepository _PrintBillRepository)
    {
        PrintBillRepository = _PrintBillRepository;
    }
    [HttpPost("PdfPreviewbyHandler")]
    public async Task<object> PdfPreviewbyHandler([FromBody] Commonconstrians data)
    {
        var pdfAsByteArray = await PrintBillRepository.PdfPreview(data);
        // The download name is pdfname with ".pdf" appended; a null pdfname concatenates as empty,
        // giving ".pdf".
        return File(pdfAsByteArray, "application/pdf", data.pdfname + ".pdf");
    }
}
