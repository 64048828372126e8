/*
 * Extension that animates a ProgressBar's Value from a start percent to an end percent over a
 * given number of seconds. It returns the end percent, so a caller can keep that value as the
 * start of the next call.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.Extensions;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

public static class ProgressBarExtensions
{

    public static  double SetPercent(this ProgressBar progressBar,double startPercent, double endPercent,double duration)
    {
        Duration timger= new Duration(TimeSpan.FromSeconds(duration));
        DoubleAnimation animation = new DoubleAnimation(startPercent, endPercent, timger);
        // BeginAnimation replaces any animation already running on Value, so calls made in quick
        // succession do not stack.
        progressBar.BeginAnimation(ProgressBar.ValueProperty, animation);
        return endPercent;
    }
}
