/*
 * Looks up the runtime Type associated with a given ViewId.
 */
using System;

namespace RalvaZo.Models.Design.Ctrl;

public interface IViewInfoFinder
{
    Type GetType(ViewId id);
}
