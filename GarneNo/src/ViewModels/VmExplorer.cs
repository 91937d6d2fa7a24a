/*
 * Builds a DelayTask that, 500 after each run, posts message 0x464 with zero parameters to the
 * given window handle.
 */
using RalvaZo.Models.Data;
using GarneNo.Models.Platform;
using System;

namespace GarneNo.ViewModels
{
    public class VmExplorer : object
    {
        public DelayTask NewUpdatingTask(IntPtr hwnd)
        {
            return new DelayTask(() =>
            {
                Mfc.PostMessage(hwnd, 0x464, IntPtr.Zero, IntPtr.Zero);
            }, 500);
        }
    }
}
