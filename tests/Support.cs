/*
 * What the tests share: a WAV maker, the activation server stand-in on a free port of this machine,
 * a per-run data folder, and driving windows as a user does: finding controls, clicking, answering
 * the dialogs a click opens, and pumping messages until a result shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

static class Support {
    /// <summary>
    /// The per-user folder (language.txt, settings.txt, the PC id) lies in a fresh folder for each run.
    /// </summary>
    static Support(){Environment.SetEnvironmentVariable("XDG_DATA_HOME",Path.Combine(Path.GetTempPath(),"dalvolor-tests-"+Guid.NewGuid().ToString("N")));}
    public static string DataDir{get{return DalvoLor.Online.DataDir;}}
    public static void Language(string code){Directory.CreateDirectory(DataDir);File.WriteAllText(Path.Combine(DataDir,"language.txt"),code);DalvoLor.Localization.Reload();}
    public static int FreePort(){TcpListener l=new TcpListener(IPAddress.Loopback,0);l.Start();int port=((IPEndPoint)l.LocalEndpoint).Port;l.Stop();return port;}
    /// <summary>
    /// Starts the stand-in and points DALVOLOR_SERVER at it; disposing stops it and clears the setting.
    /// </summary>
    public static IDisposable Server(){string prefix="http://127.0.0.1:"+FreePort()+"/";HttpListener l=ActivationServer.Start(prefix);Environment.SetEnvironmentVariable("DALVOLOR_SERVER",prefix);return new Stop(delegate{Environment.SetEnvironmentVariable("DALVOLOR_SERVER",null);l.Stop();});}
    /// <summary>
    /// An address on this machine that takes connections and never answers, so a call or download
    /// stays running until the test cancels it or disposes this.
    /// </summary>
    public static IDisposable Hang(out string url){TcpListener l=new TcpListener(IPAddress.Loopback,0);l.Start();url="http://127.0.0.1:"+((IPEndPoint)l.LocalEndpoint).Port+"/";List<Socket> open=new List<Socket>();
        new Thread(()=>{try{while(true)open.Add(l.AcceptSocket());}catch{}}){IsBackground=true}.Start();return new Stop(delegate{l.Stop();foreach(Socket s in open.ToArray())s.Close();});}
    /// <summary>
    /// A ZIP holding name with the given bytes, as the download address takes it.
    /// </summary>
    public static string Zip(string name,string content){string path=Path.Combine(Path.GetTempPath(),"ffmpeg-"+Guid.NewGuid().ToString("N")+".zip");using(System.IO.Compression.ZipArchive z=new System.IO.Compression.ZipArchive(File.Create(path),System.IO.Compression.ZipArchiveMode.Create))using(StreamWriter w=new StreamWriter(z.CreateEntry(name).Open()))w.Write(content);return new Uri(path).AbsoluteUri;}
    class Stop : IDisposable { readonly Action a; public Stop(Action a){this.a=a;} public void Dispose(){a();} }
    /// <summary>
    /// 16-bit mono PCM at 8 kHz: a 440 Hz tone for each positive length, silence for each negative.
    /// </summary>
    public static string Wav(params double[] parts){List<short> s=new List<short>();foreach(double p in parts)for(int i=0;i<Math.Abs(p)*8000;i++)s.Add(p>0?(short)(12000*Math.Sin(2*Math.PI*440*i/8000)):(short)0);
        string path=Path.Combine(Path.GetTempPath(),"speech-"+Guid.NewGuid().ToString("N")+".wav");using(BinaryWriter w=new BinaryWriter(File.Create(path))){w.Write("RIFF".ToCharArray());w.Write(36+s.Count*2);w.Write("WAVEfmt ".ToCharArray());w.Write(16);w.Write((short)1);w.Write((short)1);w.Write(8000);w.Write(16000);w.Write((short)2);w.Write((short)16);w.Write("data".ToCharArray());w.Write(s.Count*2);foreach(short v in s)w.Write(v);}return path;}
    public static T Field<T>(object o,string name){return (T)o.GetType().GetField(name,BindingFlags.NonPublic|BindingFlags.Instance).GetValue(o);}
    public static void Raise(Control c,string method){c.GetType().GetMethod(method,BindingFlags.NonPublic|BindingFlags.Instance,null,new[]{typeof(EventArgs)},null).Invoke(c,new object[]{EventArgs.Empty});}
    public static T Find<T>(Control root,string text) where T:Control{foreach(Control c in root.Controls){if(c is T&&c.Text==text)return (T)c;T inner=Find<T>(c,text);if(inner!=null)return inner;}return null;}
    /// <summary>
    /// Does act, answering every dialog it opens with answer and keeping the dialogs' texts, then
    /// pumps messages until done holds or ten seconds pass.
    /// </summary>
    public static List<string> Do(Action act,Func<bool> done,DialogResult answer=DialogResult.OK){List<string> seen=new List<string>();System.Windows.Forms.Timer t=new System.Windows.Forms.Timer{Interval=50};
        t.Tick+=delegate{foreach(Form f in new System.Collections.ArrayList(Application.OpenForms))if(f.Modal){seen.Add(Texts(f));f.DialogResult=answer;}};t.Start();
        try{act();DateTime end=DateTime.Now.AddSeconds(10);while(!done()&&DateTime.Now<end){Application.DoEvents();Thread.Sleep(10);}}finally{t.Stop();t.Dispose();}Assert.True(done(),"timed out; dialogs: "+string.Join(" / ",seen));return seen;}
    static string Texts(Control c){string s=c.Text;foreach(Control child in c.Controls)s+="|"+Texts(child);return s;}
}
