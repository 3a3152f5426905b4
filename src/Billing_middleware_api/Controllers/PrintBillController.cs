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
    public readonly PrinitBillRepository PrinitBillRepository;
    public PrintBillController(PrinitBillRepository _PrinitBillRepository)
    {
        PrinitBillRepository = _PrinitBillRepository;
    }
    [HttpPost("PdfPreviewbyHandler")]
    public async Task<object> PdfPreviewbyHandler([FromBody] Commonconstrians data)
    {
        var pdfAsByteArray = await PrinitBillRepository.PdfPreview(data);
        return File(pdfAsByteArray, "application/pdf", data.pdfname + ".pdf");
    }
}
