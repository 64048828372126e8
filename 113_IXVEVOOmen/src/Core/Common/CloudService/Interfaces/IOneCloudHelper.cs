/*
 * Disposable helper whose one operation asynchronously yields an access token string.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    public interface IOneCloudHelper : IDisposable
    {
        Task<string> GetAccessTokenAsync();
    }
}
