/*
 * Obsolete contract for a module, giving its AppModuleId and two types named Main and App.
 */
using System;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Interface;

[Obsolete("deprecated, maybe no longer needed, now all informations can be fixed in NordazaApp, because NordazaTM is dead")]
public interface IAppModule
{
    AppModuleId Id { get; }
    Type Main { get; }
    Type App { get; }
}
