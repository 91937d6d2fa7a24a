/*
 * Status bar display modes. Numbering starts at 1, so default(StatusBarMode) matches no named
 * mode.
 */
using System.Windows;
using GarneNo.Models;
using System;


namespace GarneNo.ViewModels.Views
{
  public enum StatusBarMode
  {
    Normal = 1,
    Progress = 2,
    Simple = 3
  }
}
