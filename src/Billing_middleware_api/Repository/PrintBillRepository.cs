/*
 * Contract the controller calls to turn request data into PDF bytes; implementations must also be
 * disposable.
 */
using Billing_middleware_api.Modal;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace Billing_middleware_api.Repository
{
    public interface PrintBillRepository : IDisposable
    {
        Task<byte[]> PdfPreview(Commonconstrians data);
    }
}
