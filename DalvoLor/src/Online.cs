/*
 * Talks to the activation server for both programs. Each call posts the action, this PC's id and,
 * where there is one, the customer's link as JSON to the address in the DALVOLOR_SERVER environment
 * variable, and returns the server's JSON answer. A refusal is thrown with its text through
 * Localization.ServerError, and no answer at all with the table's cannot-connect text. Activation
 * sits in front of detection and editing and lets them run only while a trial or a licence is active.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace DalvoLor {

static class Online {
    /// <summary>
    /// The folder this assembly lies in. The extension and the manager sit in one folder, and
    /// ffmpeg.exe is installed there.
    /// </summary>
    internal static string Folder { get { return Path.GetDirectoryName(typeof(Online).Assembly.Location); } }
    /// <summary>
    /// The per-user folder StudioForm keeps its settings in, so both windows share language.txt.
    /// </summary>
    internal static string DataDir { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"DalvoLor","dalvolor-silencecutpro"); } }
    const string CannotConnect="인증 서버에 연결할 수 없습니다. 인터넷 연결을 확인하세요. 인증 없이 탐지나 편집을 실행하지 않습니다.";
    /// <summary>
    /// Read on every call, so a changed setting takes effect without a restart.
    /// </summary>
    internal static string Server { get { string s=Environment.GetEnvironmentVariable("DALVOLOR_SERVER"); if(string.IsNullOrEmpty(s)) throw new Exception(Localization.Translate(CannotConnect)); return s.TrimEnd('/'); } }
    /// <summary>
    /// Made on the first run and kept in DataDir, which is how the server knows this PC again.
    /// </summary>
    internal static string PcId { get { string path=Path.Combine(DataDir,"pc-id.txt"); if(File.Exists(path)){ string id=File.ReadAllText(path).Trim(); if(id.Length>0) return id; } Directory.CreateDirectory(DataDir); string made=Guid.NewGuid().ToString("N"); File.WriteAllText(path,made); return made; } }
    internal static Dictionary<string,object> Call(string action,string link) {
        JavaScriptSerializer json=new JavaScriptSerializer(); Dictionary<string,object> body=new Dictionary<string,object>{{"action",action},{"pc",PcId}}; if(!string.IsNullOrEmpty(link)) body["link"]=link;
        string reply; HttpWebRequest request=(HttpWebRequest)WebRequest.Create(Server); request.Method="POST"; request.ContentType="application/json; charset=utf-8"; request.Timeout=20000;
        // A refusal may come with an error status; its body still holds the server's answer.
        try { byte[] data=Encoding.UTF8.GetBytes(json.Serialize(body)); using(Stream s=request.GetRequestStream()) s.Write(data,0,data.Length); using(WebResponse response=request.GetResponse()) reply=Read(response); }
        catch(WebException e) { if(e.Response==null) throw new Exception(Localization.Translate(CannotConnect),e); reply=Read(e.Response); }
        Dictionary<string,object> answer=null; try { answer=json.Deserialize<Dictionary<string,object>>(reply); } catch {}
        if(answer==null) throw new Exception(Localization.Translate("인증 서버 응답이 올바르지 않습니다."));
        if(!true.Equals(Value(answer,"ok"))) throw new Exception(Localization.ServerError(Value(answer,"error") as string));
        return answer;
    }
    internal static object Value(Dictionary<string,object> answer,string key){ object v; return answer.TryGetValue(key,out v)?v:null; }
    static string Read(WebResponse response){ using(StreamReader r=new StreamReader(response.GetResponseStream(),Encoding.UTF8)) return r.ReadToEnd(); }
}

static class Activation {
    /// <summary>
    /// Returns only when the server says a trial runs or a licence is active; anything else throws
    /// with the server's message in the current language.
    /// </summary>
    internal static void Ensure() { Dictionary<string,object> answer=Online.Call("status",null); object state=Online.Value(answer,"state"); if("trial".Equals(state)||"licensed".Equals(state)) return; throw new Exception(Localization.ServerError(Online.Value(answer,"error") as string)); }
}

} // namespace DalvoLor
