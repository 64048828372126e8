using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    public interface IAppIndexer
    {
        Task<List<AppInfo>> GetAppsList();
    }
}
