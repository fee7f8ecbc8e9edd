/*
 * A plain stand-in for the VEGAS Pro scripting API (ScriptPortal.Vegas), which belongs to the host
 * program and can't be had here. It holds only the members the extension and the host example call:
 * a project of tracks, events, takes, media and Regions kept in memory, timecodes, an undo block that
 * records nothing, and the custom command module interface that VEGAS loads from Tools > Extensions.
 * It renders, plays and saves nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ScriptPortal.Vegas {

/// <summary>
/// A time held in 100 ns ticks, so sums and differences of times made from seconds compare exactly.
/// </summary>
public class Timecode {
    private readonly long ticks;
    private Timecode(long t){ticks=t;}
    public static Timecode FromSeconds(double s){return new Timecode((long)Math.Round(s*1e7));}
    public double ToMilliseconds(){return ticks/1e4;}
    public static Timecode operator +(Timecode a,Timecode b){return new Timecode(a.ticks+b.ticks);}
    public static Timecode operator -(Timecode a,Timecode b){return new Timecode(a.ticks-b.ticks);}
    public static bool operator <(Timecode a,Timecode b){return a.ticks<b.ticks;}
    public static bool operator >(Timecode a,Timecode b){return a.ticks>b.ticks;}
    public static bool operator <=(Timecode a,Timecode b){return a.ticks<=b.ticks;}
    public static bool operator >=(Timecode a,Timecode b){return a.ticks>=b.ticks;}
    /// <summary>
    /// Hours, minutes, seconds and milliseconds, such as 00:01:02.500.
    /// </summary>
    public override string ToString(){return TimeSpan.FromTicks(ticks<0?-ticks:ticks).ToString(ticks<0?"\\-hh\\:mm\\:ss\\.fff":"hh\\:mm\\:ss\\.fff");}
}

public class Transport { public Timecode CursorPosition=Timecode.FromSeconds(0); }

public class Vegas {
    public Project Project=new Project();
    public Transport Transport=new Transport();
    /// <summary>
    /// VEGAS redraws its timeline here; the stand-in has nothing to draw.
    /// </summary>
    public void UpdateUI(){}
}

public class Project {
    public readonly List<Track> Tracks=new List<Track>();
    public readonly Regions Regions=new Regions();
}

/// <summary>
/// A Region is valid while it belongs to the project: Remove makes it invalid.
/// </summary>
public class Regions : Collection<Region> {
    protected override void InsertItem(int i,Region r){r.valid=true;base.InsertItem(i,r);}
    protected override void RemoveItem(int i){this[i].valid=false;base.RemoveItem(i);}
}

public class Region {
    internal bool valid;
    public Timecode Position,Length;
    public string Label;
    public Region(Timecode position,Timecode length,string label){Position=position;Length=length;Label=label;}
    public bool IsValid(){return valid;}
}

public class Track {
    public readonly TrackEvents Events;
    public Track(){Events=new TrackEvents(this);}
}

/// <summary>
/// Remembers on each event the track that holds it, so Split can place the new piece beside it.
/// </summary>
public class TrackEvents : Collection<TrackEvent> {
    private readonly Track owner;
    internal TrackEvents(Track t){owner=t;}
    protected override void InsertItem(int i,TrackEvent e){e.Track=owner;base.InsertItem(i,e);}
}

public abstract class TrackEvent {
    public Track Track{get;internal set;}
    public Timecode Start,Length;
    public Timecode End{get{return Start+Length;}}
    public double PlaybackRate=1;
    public Take ActiveTake;
    public bool Selected,Locked;
    protected TrackEvent(Timecode start,Timecode length){Start=start;Length=length;}
    protected abstract TrackEvent Copy(Timecode start,Timecode length);
    /// <summary>
    /// Cuts the event offset after its start: this event keeps the left piece and the right piece,
    /// whose take starts that much later in the source, is added after it on the same track and
    /// returned.
    /// </summary>
    public TrackEvent Split(Timecode offset){TrackEvent right=Copy(Start+offset,Length-offset);right.PlaybackRate=PlaybackRate;right.Selected=Selected;right.Locked=Locked;if(ActiveTake!=null)right.ActiveTake=new Take(ActiveTake.Media,ActiveTake.MediaStream){Offset=ActiveTake.Offset+Timecode.FromSeconds(offset.ToMilliseconds()/1000*PlaybackRate)};Length=offset;if(Track!=null)Track.Events.Insert(Track.Events.IndexOf(this)+1,right);return right;}
}

public class AudioEvent : TrackEvent {
    public AudioEvent(Timecode start,Timecode length):base(start,length){}
    protected override TrackEvent Copy(Timecode start,Timecode length){return new AudioEvent(start,length);}
}

public class Take {
    public readonly Media Media;
    public readonly MediaStream MediaStream;
    public Timecode Offset=Timecode.FromSeconds(0);
    public string MediaPath{get{return Media.FilePath;}}
    public Take(Media media,MediaStream stream){Media=media;MediaStream=stream;}
}

public class Media {
    public readonly string FilePath;
    public readonly List<MediaStream> Streams=new List<MediaStream>();
    public Media(string path){FilePath=path;}
}

public class MediaStream { public Timecode Length; }
public class AudioStream : MediaStream { public AudioStream(Timecode length){Length=length;} }

/// <summary>
/// VEGAS gathers the changes made inside the block into one undo step; the stand-in keeps no history.
/// </summary>
public class UndoBlock : IDisposable {
    public UndoBlock(string name){}
    public void Dispose(){}
}

public enum CommandCategory { Tools }

public class CustomCommand {
    public readonly CommandCategory Category;
    public readonly string Name;
    public event EventHandler Invoked;
    public CustomCommand(CommandCategory category,string name){Category=category;Name=name;}
    /// <summary>
    /// What VEGAS does when the user picks the command from its menu.
    /// </summary>
    public void Invoke(){if(Invoked!=null)Invoked(this,EventArgs.Empty);}
}

/// <summary>
/// VEGAS creates each public class of an extension that implements this, hands it the running
/// Vegas object and lists its commands.
/// </summary>
public interface ICustomCommandModule {
    void InitializeModule(Vegas vegas);
    ICollection GetCustomCommands();
}

}
