/*
 * Contract for an asynchronous true-or-false embargo check.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities
{
	public interface IEmbargoCheck
    {
        Task<bool> GetIsEmbargoAsync();        
    }
}
