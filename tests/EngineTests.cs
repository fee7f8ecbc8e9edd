/*
 * The three edit modes, run on a stand-in project as Edit runs them: two tracks whose events cross
 * the Regions' edges, two silence Regions numbered out of time order and one other Region.
 */
using System.Collections.Generic;
using System.Globalization;
using ScriptPortal.Vegas;
using SilenceCutTools;
using Xunit;

public class EngineTests {
    /// <summary>
    /// Mode 1 deletes the checked second row and keeps its Region; modes 2 and 3 delete both, and 3
    /// pulls later events left on both tracks. The other Region never moves or goes.
    /// </summary>
    [Theory]
    [InlineData(1,"0+4 6+2 | 0.5+2 3+1.5 6+3 | Intro@0 침묵 01@1 침묵 02@4.5")]
    [InlineData(2,"0+1 2+2 6+2 | 0.5+0.5 2+0.5 3+1.5 6+3 | Intro@0")]
    [InlineData(3,"0+1 1+2 3.5+2 | 0.5+0.5 1+0.5 2+1.5 3.5+3 | Intro@0")]
    public void EditModes(int mode,string expected){
        Vegas vegas=new Vegas();Events(vegas,0,4,5,3);Events(vegas,.5,2,3,6);
        vegas.Project.Regions.Add(new Region(Timecode.FromSeconds(4.5),Timecode.FromSeconds(1.5),"침묵 03"));vegas.Project.Regions.Add(new Region(Timecode.FromSeconds(0),Timecode.FromSeconds(.5),"Intro"));vegas.Project.Regions.Add(new Region(Timecode.FromSeconds(1),Timecode.FromSeconds(1),"침묵 07"));
        SilenceEngine engine=new SilenceEngine();List<Region> rows=engine.GetSilenceRegions(vegas);
        List<Region> selected=mode==1?new List<Region>{rows[1]}:rows;selected.Reverse();
        foreach(Region r in selected)engine.DeleteSilence(vegas,r,mode==3,mode==1);engine.RenumberRegions(vegas);
        List<string> parts=new List<string>();foreach(Track t in vegas.Project.Tracks){List<string> e=new List<string>();foreach(TrackEvent x in t.Events)e.Add(S(x.Start)+"+"+S(x.Length));parts.Add(string.Join(" ",e));}
        List<Region> left=new List<Region>(vegas.Project.Regions);left.Sort((a,b)=>a.Position.ToMilliseconds().CompareTo(b.Position.ToMilliseconds()));List<string> names=new List<string>();foreach(Region r in left)names.Add(r.Label+"@"+S(r.Position));parts.Add(string.Join(" ",names));
        Assert.Equal(expected,string.Join(" | ",parts));
    }
    static void Events(Vegas vegas,params double[] startLength){Track t=new Track();for(int i=0;i<startLength.Length;i+=2)t.Events.Add(new AudioEvent(Timecode.FromSeconds(startLength[i]),Timecode.FromSeconds(startLength[i+1])));vegas.Project.Tracks.Add(t);}
    static string S(Timecode t){return (t.ToMilliseconds()/1000).ToString(CultureInfo.InvariantCulture);}
}
