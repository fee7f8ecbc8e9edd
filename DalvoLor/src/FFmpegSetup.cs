/*
 * Installs ffmpeg.exe for the silence window and the manager. It downloads the FFmpeg 9.0.2 GPL build
 * from Gyan's GitHub release with percent progress and a cancel token, takes bin/ffmpeg.exe out of
 * the ZIP, checks its SHA-256 against ExeHash, and only then moves it into the
 * folder, never over a file already there. Every message passes through Translate.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Threading;

namespace SilenceCutTools {

public static class FFmpegSetup {
    /// <summary>
    /// Set by each window to its own translator before installing.
    /// </summary>
    public static Func<string,string> Translate=delegate(string text){return text;};
    /// <summary>
    /// The release ZIP. Any address WebRequest takes works, so a test points it at a ZIP of its own.
    /// </summary>
    public static string Url="https://github.com/GyanD/codexffmpeg/releases/download/9.0.2/ffmpeg-9.0.2-full_build.zip";
    /// <summary>
    /// The SHA-256 of the release's ffmpeg.exe; StudioForm checks an ffmpeg.exe already in the folder
    /// against it too.
    /// </summary>
    public const string ExeHash="3256173f3f8bffd7df12227c68adf68025edb1832273a9530688a7bb1ed8edec";
    /// <summary>
    /// SHA-256 as lowercase hex.
    /// </summary>
    public static string HashFile(string path){using(SHA256 sha=SHA256.Create())using(FileStream s=File.OpenRead(path))return BitConverter.ToString(sha.ComputeHash(s)).Replace("-","").ToLowerInvariant();}
    /// <summary>
    /// The ZIP and the unpacked file wait in the temp folder and are deleted whatever happens; the
    /// target is only ever created by the final move, which fails rather than overwrite.
    /// </summary>
    public static void Install(string folder,Action<int,string> progress,CancellationToken token){
        string zip=Path.Combine(Path.GetTempPath(),"ffmpeg-"+Guid.NewGuid().ToString("N")+".zip"),exe=zip+".exe";
        try{WebRequest request=WebRequest.Create(Url);
            using(token.Register(request.Abort))using(WebResponse response=request.GetResponse())using(Stream input=response.GetResponseStream())using(FileStream output=File.Create(zip)){long total=response.ContentLength,done=0;int n,shown=-1;byte[] buffer=new byte[81920];
                while((n=input.Read(buffer,0,buffer.Length))>0){token.ThrowIfCancellationRequested();output.Write(buffer,0,n);done+=n;int pct=total>0?(int)(done*100/total):0;if(pct!=shown){shown=pct;progress(pct,Translate("FFmpeg 다운로드 중… "));}}}
            token.ThrowIfCancellationRequested();progress(100,Translate("파일 확인 및 설치 중…"));
            using(ZipArchive archive=new ZipArchive(File.OpenRead(zip))){ZipArchiveEntry entry=null;foreach(ZipArchiveEntry e in archive.Entries)if(e.FullName.Replace('\\','/').EndsWith("bin/ffmpeg.exe",StringComparison.OrdinalIgnoreCase))entry=e;
                if(entry==null)throw new Exception(Translate("FFmpeg 압축 파일 구성이 다릅니다."));using(Stream s=entry.Open())using(FileStream f=File.Create(exe))s.CopyTo(f);}
            if(HashFile(exe)!=ExeHash)throw new Exception(Translate("FFmpeg 실행 파일 검증에 실패했습니다."));
            Directory.CreateDirectory(folder);File.Move(exe,Path.Combine(folder,"ffmpeg.exe"));}
        finally{File.Delete(zip);File.Delete(exe);}
    }
}

}
