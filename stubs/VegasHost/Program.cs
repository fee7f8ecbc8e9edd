/*
 * A host example for trying the extension without VEGAS; it does VEGAS's part and no more. It builds
 * a stand-in project with one audio track holding one selected audio event over the WAV file named
 * on the command line, as long as the file, and a Region "침묵 01", "침묵 02" … for each start:length
 * pair in seconds that follows, as a project analysed earlier holds. Then it loads the extension's
 * module from its DLL, invokes its command and runs the message loop until the window closes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ScriptPortal.Vegas;

public static class VegasHost {
    [STAThread] static void Main(string[] args){Application.EnableVisualStyles();Open(Build(args[0],args));if(Application.OpenForms.Count>0)Application.Run(Application.OpenForms[0]);}
    /// <summary>
    /// The pairs are read from the second argument on.
    /// </summary>
    public static Vegas Build(string wav,string[] args){Vegas vegas=new Vegas();Timecode length=Timecode.FromSeconds(WavSeconds(wav));Media media=new Media(Path.GetFullPath(wav));AudioStream stream=new AudioStream(length);media.Streams.Add(stream);
        Track track=new Track();track.Events.Add(new AudioEvent(Timecode.FromSeconds(0),length){ActiveTake=new Take(media,stream),Selected=true});vegas.Project.Tracks.Add(track);
        for(int i=1;i<args.Length;i++){string[] pair=args[i].Split(':');vegas.Project.Regions.Add(new Region(Timecode.FromSeconds(double.Parse(pair[0],CultureInfo.InvariantCulture)),Timecode.FromSeconds(double.Parse(pair[1],CultureInfo.InvariantCulture)),"침묵 "+i.ToString("00")));}
        return vegas;}
    /// <summary>
    /// As VEGAS does: every public ICustomCommandModule in the extension's DLL is created and handed
    /// the Vegas object, and its commands are invoked as if picked from Tools > Extensions.
    /// </summary>
    public static void Open(Vegas vegas){Assembly extension=Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"DalvoLor.SilenceCutPro.dll"));
        foreach(Type t in extension.GetExportedTypes())if(typeof(ICustomCommandModule).IsAssignableFrom(t)){ICustomCommandModule module=(ICustomCommandModule)Activator.CreateInstance(t);module.InitializeModule(vegas);foreach(CustomCommand c in module.GetCustomCommands())c.Invoke();}}
    /// <summary>
    /// The data chunk's size over the fmt chunk's bytes per second; other chunks are skipped.
    /// </summary>
    static double WavSeconds(string path){using(BinaryReader r=new BinaryReader(File.OpenRead(path))){r.ReadBytes(12);int byteRate=0;while(true){string id=new string(r.ReadChars(4));int size=r.ReadInt32();if(id=="fmt "){byte[] fmt=r.ReadBytes(size);byteRate=BitConverter.ToInt32(fmt,8);}else if(id=="data")return (double)size/byteRate;else r.ReadBytes(size+(size&1));}}}
}
