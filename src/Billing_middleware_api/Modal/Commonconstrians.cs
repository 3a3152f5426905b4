/*
 * JSON request body: body HTML, header HTML and the download file name.
 */
namespace Billing_middleware_api.Modal;
public class Commonconstrians
{
    public string html { get; set; }
    public string header_data { get; set; }
    public string pdfname { get; set; }
    
}
