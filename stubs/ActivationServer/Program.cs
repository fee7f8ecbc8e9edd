/*
 * A plain stand-in for the activation server, which can't be had here. It listens on this machine
 * (http://127.0.0.1:8765/ unless another prefix is given) and refuses every request, whatever its
 * action, PC or link, with the table's "사용권이 없거나 취소되었습니다." in the server's JSON answer.
 * Point the programs at it with DALVOLOR_SERVER. Nothing it says passes the licence check.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class ActivationServer {
    public const string Refusal="사용권이 없거나 취소되었습니다.";
    static void Main(string[] args){string prefix=args.Length>0?args[0]:"http://127.0.0.1:8765/";Start(prefix);Console.WriteLine("Activation server stand-in, refusing every request at "+prefix);Thread.Sleep(Timeout.Infinite);}
    /// <summary>
    /// Answers on a background thread until the returned listener is stopped.
    /// </summary>
    public static HttpListener Start(string prefix){HttpListener listener=new HttpListener();listener.Prefixes.Add(prefix);listener.Start();
        new Thread(()=>{while(listener.IsListening){HttpListenerContext c;try{c=listener.GetContext();}catch{return;}byte[] body=Encoding.UTF8.GetBytes("{\"ok\":false,\"error\":\""+Refusal+"\"}");c.Response.StatusCode=403;c.Response.ContentType="application/json; charset=utf-8";c.Response.OutputStream.Write(body,0,body.Length);c.Response.Close();}}){IsBackground=true}.Start();return listener;}
}
