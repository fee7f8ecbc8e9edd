/*
 * The silence work behind StudioForm. Detection reads FFmpeg's silencedetect log into spans of the
 * analysed event, narrowed by the speech padding. SilenceEngine finds the project's silence Regions,
 * named "침묵 " and a number, cuts a Region's time out of every track, optionally closing the gap,
 * and numbers the Regions that remain in time order. Regions with other names are never touched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using ScriptPortal.Vegas;

namespace SilenceCutTools {

/// <summary>
/// Seconds from the start of the analysed event.
/// </summary>
public class SilenceSpan {
    public double Start,End;
    public SilenceSpan(double start,double end){Start=start;End=end;}
}

public static class Detection {
    /// <summary>
    /// Pairs each silence_start with the silence_end after it; a start left open at the end of the
    /// log runs to length. Times are clamped to 0..length, then each span loses protect at both ends
    /// and is kept only if something remains, that is if it was longer than twice protect.
    /// </summary>
    public static List<SilenceSpan> Parse(string log,double length,double protect){
        List<SilenceSpan> spans=new List<SilenceSpan>();double open=double.NaN;
        foreach(Match m in Regex.Matches(log,@"silence_(start|end):\s*(-?[0-9.]+(?:e[-+]?[0-9]+)?)")){double t=Math.Max(0,Math.Min(length,double.Parse(m.Groups[2].Value,CultureInfo.InvariantCulture)));
            if(m.Groups[1].Value=="start")open=t;else if(!double.IsNaN(open)){Add(spans,open,t,protect);open=double.NaN;}}
        if(!double.IsNaN(open))Add(spans,open,length,protect);
        return spans;
    }
    private static void Add(List<SilenceSpan> spans,double start,double end,double protect){if(end-start>2*protect)spans.Add(new SilenceSpan(start+protect,end-protect));}
}

public class SilenceEngine {
    private static readonly Regex silenceLabel=new Regex(@"^침묵 \d+$");
    /// <summary>
    /// The project's silence Regions sorted by position; StudioForm's rows follow this order.
    /// </summary>
    public List<Region> GetSilenceRegions(Vegas vegas){List<Region> found=new List<Region>();foreach(Region r in vegas.Project.Regions)if(r.Label!=null&&silenceLabel.IsMatch(r.Label))found.Add(r);found.Sort((a,b)=>a.Position.ToMilliseconds().CompareTo(b.Position.ToMilliseconds()));return found;}
    /// <summary>
    /// On every track, each event that overlaps the Region is split at the Region's edges and the
    /// piece inside is removed. With closeGap, every event starting at or after the Region's end then
    /// moves left by its length; markers, other Regions and automation stay where they are.
    /// </summary>
    public void DeleteSilence(Vegas vegas,Region region,bool closeGap,bool keepRegion){
        Timecode start=region.Position,end=region.Position+region.Length;
        foreach(Track t in vegas.Project.Tracks){
            foreach(TrackEvent e in new List<TrackEvent>(t.Events))if(e.Start<end&&e.End>start){TrackEvent inside=e.Start<start?e.Split(start-e.Start):e;if(inside.End>end)inside.Split(end-inside.Start);t.Events.Remove(inside);}
            if(closeGap)foreach(TrackEvent e in t.Events)if(e.Start>=end)e.Start=e.Start-region.Length;}
        if(!keepRegion)vegas.Project.Regions.Remove(region);
    }
    public void RenumberRegions(Vegas vegas){int n=0;foreach(Region r in GetSilenceRegions(vegas))r.Label="침묵 "+(++n).ToString("00");}
}

}
