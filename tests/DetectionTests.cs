/*
 * Detection: Debian's ffmpeg run with Detect's own arguments on a WAV made here, read through
 * Detection.Parse, and the rules Parse keeps for clamping, open spans, padding and number format.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using SilenceCutTools;
using Xunit;

public class DetectionTests {
    [Fact] public void FindsTheSilenceBetweenTwoSounds(){
        string wav=Support.Wav(1,-1.5,1);
        // Detect's arguments at the default settings: -35 dB, 0.8 s, 0.15 s of padding.
        string args=string.Format(CultureInfo.InvariantCulture,"-nostdin -hide_banner -loglevel info -ss {0} -t {1} -i \"{2}\" -map 0:a:0 -vn -sn -dn -af \"asetpts=PTS-STARTPTS,silencedetect=noise={3}dB:d={4}\" -f null -",0.0,3.5,wav,-35M,.8M);
        string log;using(Process p=Process.Start(new ProcessStartInfo("ffmpeg",args){UseShellExecute=false,RedirectStandardError=true})){log=p.StandardError.ReadToEnd();p.WaitForExit();Assert.Equal(0,p.ExitCode);}
        List<SilenceSpan> spans=Detection.Parse(log,3.5,.15);
        Assert.Single(spans);Assert.InRange(spans[0].Start,1.1,1.2);Assert.InRange(spans[0].End,2.3,2.4);
    }
    /// <summary>
    /// A start before 0 is clamped, a span of exactly twice the padding is left out, and a start with
    /// no end runs to the event's length; numbers keep their points under a comma culture.
    /// </summary>
    [Fact] public void ParseClampsPadsAndClosesOpenSpans(){
        string log="[silencedetect @ 0x1] silence_start: -0.02\n[silencedetect @ 0x1] silence_end: 0.5 | silence_duration: 0.52\nsilence_start: 1\nsilence_end: 1.25 | silence_duration: 0.25\nsilence_start: 3.5\n";
        CultureInfo was=Thread.CurrentThread.CurrentCulture;Thread.CurrentThread.CurrentCulture=new CultureInfo("de-DE");
        try{Assert.Equal("0-0.5 1-1.25 3.5-4",Show(Detection.Parse(log,4,0)));Assert.Equal("0.125-0.375 3.625-3.875",Show(Detection.Parse(log,4,.125)));}
        finally{Thread.CurrentThread.CurrentCulture=was;}
    }
    static string Show(List<SilenceSpan> spans){List<string> s=new List<string>();foreach(SilenceSpan x in spans)s.Add(x.Start.ToString(CultureInfo.InvariantCulture)+"-"+x.End.ToString(CultureInfo.InvariantCulture));return string.Join(" ",s);}
}
