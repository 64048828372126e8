/*
 * Delegate that receives the window handle for a parent object change.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    internal delegate void ParentObjectChanged(IntPtr windowHandle);
}
