/*
 * Obsolete fetch mode in which Both (11) equals V (1) plus Q (10).
 */
using System;

namespace RalvaZo.Models.Database;

[Obsolete("deprecated, use DbArray or DbItemsSource")]
public enum FetchDataMode { V = 1, Q = 10, Both = 11 }
