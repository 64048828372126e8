/*
 * An empty model with no state or behaviour, supplied where an IEmbargoControlModel is required.
 */
using IXVEVO.Omen.Core.Common;
using System.Runtime.ExceptionServices;

namespace IXVEVO.Omen.EmbargoModule.Models
{ 
    public class EmbargoControlModel : IEmbargoControlModel
    {
        public EmbargoControlModel()
        {
           
        }
    }
}
