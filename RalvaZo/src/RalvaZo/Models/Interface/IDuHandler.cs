/*
 * Obsolete handler with callbacks for changes in database connection and authentication.
 */
using System;

namespace RalvaZo.Models.Interface;

[Obsolete("deprecated, need optimization, better to remove this interface")]
public interface IDuHandler
{
	void OnDbConnectionChanged();
	void OnDbAuthenticationChanged();
}
