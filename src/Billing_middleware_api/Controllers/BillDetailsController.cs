/*
 * Routes /BillDetails to an API controller that declares no actions, so it serves no endpoints.
 */
using Billing_middleware_api.Modal;
using Billing_middleware_api.Repository;
using Microsoft.AspNetCore.Mvc;

namespace Billing_middleware_api.Controllers;

[ApiController]
[Route("[controller]")]
public class BillDetailsController : Controller
{   
}
