/*
 * The licence manager's window. It checks this PC's state with the activation server, starts the
 * trial, links a purchase, releases the PC and finds its transfer link again, copies that link,
 * installs FFmpeg beside the programs and opens the purchase page. All text is the Localization
 * table's; the status line keeps the parts it was built from, so a language switch rebuilds it.
 * Server calls run in the background, and the window stays open until they end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DalvoLor;
using SilenceCutTools;

public class ManagerForm : Form {
    private Color bg=Color.FromArgb(24,33,45), panel=Color.FromArgb(36,49,67), muted=Color.FromArgb(168,184,205);
    private Label status;private TextBox purchase,transfer;private Button cancelInstall;private CancellationTokenSource downloadCancel;private bool busy;private string[] statusParts;
    private static string T(string text){return Localization.Translate(text);}
    public ManagerForm(){
        Text=T("DalvoLor Silence Cut Pro · 체험 / 정식 인증 · 1.3.1");BackColor=bg;ForeColor=Color.White;Font=new Font("Malgun Gothic",12,FontStyle.Regular,GraphicsUnit.Pixel);AutoScaleMode=AutoScaleMode.None;ClientSize=new Size(600,530);FormBorderStyle=FormBorderStyle.FixedSingle;MaximizeBox=false;StartPosition=FormStartPosition.CenterScreen;
        LabelAt("첫 실행 PC가 자동 등록됩니다. 키나 비밀번호 입력은 없습니다.\n인터넷 연결이 필요합니다.",20,14,560,40,muted);
        ButtonAt("자동 인증 / 상태 확인",20,60,270,40,(s,e)=>Ask("status",null),true);ButtonAt("이 PC 인증 해제",310,60,270,40,(s,e)=>{if(Confirm("이 PC의 사용을 해제할까요? 기존 ZIP은 무효가 됩니다.\n해제 후 표시되는 새 다운로드 링크를 새 PC에서 사용하세요.","PC 인증 해제"))Ask("deactivate",null);},false);
        status=LabelAt("",20,112,560,62,Color.White);Say("인증을 확인하려면 위 버튼을 누르세요.");
        ButtonAt("24시간 체험 시작 / Start Trial",20,184,270,40,(s,e)=>{if(Confirm("지금부터 24시간 무료 체험을 시작할까요?\n프로그램을 닫아도 시간이 흐릅니다. PC당 한 번만 가능합니다.","24시간 체험 시작 / Start Trial"))Ask("trial",null);},false);
        ButtonAt("구매 페이지 / Buy",310,184,270,40,(s,e)=>{try{Process.Start(Online.Server+"/buy");}catch(Exception ex){Say(ex.Message);}},false);
        LabelAt("체험은 PC당 1회, 시작부터 24시간입니다. 구매 후 재설치 없이 전환됩니다.",20,230,560,22,muted);LabelAt("결제 확인 페이지의 고객 전용 구매 링크를 아래에 붙여넣으세요.",20,262,560,22,muted);
        purchase=Box(20,290,340,false);ButtonAt("정식 구매 연결 / Activate Purchase",370,284,210,34,(s,e)=>{if(purchase.Text.Trim().Length==0)Say("고객 전용 구매/이전 링크를 입력하세요.");else Ask("activate",purchase.Text.Trim());},false);
        LabelAt("PC 이전용 다운로드 주소",20,332,560,22,muted);transfer=Box(20,358,560,true);
        ButtonAt("이전용 링크 복사",20,392,270,34,(s,e)=>{try{Clipboard.SetText(transfer.Text);}catch(Exception ex){Say(ex.Message," 링크를 직접 복사해 보관하세요.");}},false);ButtonAt("해제 후 링크 다시 찾기",310,392,270,34,(s,e)=>Ask("recover",null),false);
        ButtonAt("FFmpeg 설치 / Install",20,448,270,40,(s,e)=>InstallFFmpeg(),false);cancelInstall=ButtonAt("다운로드 취소",310,448,270,40,(s,e)=>{if(downloadCancel!=null)downloadCancel.Cancel();},false);cancelInstall.Enabled=false;
        LabelAt("처음 한 번만 설치합니다. 기존 ffmpeg.exe는 변경하지 않습니다.",20,494,560,22,muted);
        Localization.Selector(this,delegate{Say(statusParts);});
        FormClosing+=(s,e)=>{if(busy&&e.CloseReason==CloseReason.UserClosing){e.Cancel=true;Say("서버 확인이 끝난 뒤 창을 닫아주세요.");}};
    }
    private Label LabelAt(string text,int x,int y,int w,int h,Color c){Label l=new Label{Text=T(text),Left=x,Top=y,Width=w,Height=h,ForeColor=c,BackColor=bg};Controls.Add(l);return l;}
    private Button ButtonAt(string text,int x,int y,int w,int h,EventHandler click,bool primary){Button b=new Button{Text=T(text),Left=x,Top=y,Width=w,Height=h,FlatStyle=FlatStyle.Flat,BackColor=primary?Color.FromArgb(54,125,221):Color.FromArgb(54,72,96),ForeColor=Color.White,Cursor=Cursors.Hand};b.FlatAppearance.BorderSize=0;b.Click+=click;Controls.Add(b);return b;}
    private TextBox Box(int x,int y,int w,bool readOnly){TextBox t=new TextBox{Left=x,Top=y,Width=w,ReadOnly=readOnly,BackColor=panel,ForeColor=Color.White,BorderStyle=BorderStyle.FixedSingle};Controls.Add(t);return t;}
    private bool Confirm(string text,string title){return MessageBox.Show(this,T(text),T(title),MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes;}
    /// <summary>
    /// Shows the parts joined, each in the current language: table texts, whichever side they were
    /// given in, switch; numbers and raw server text stay as they are.
    /// </summary>
    private void Say(params string[] parts){statusParts=parts;string text="";foreach(string p in parts)text+=Localization.SwitchText(p);status.Text=text;}
    /// <summary>
    /// Every control but the download's Cancel is disabled while a call or download runs.
    /// </summary>
    private void Enable(bool on){foreach(Control c in Controls)if((c is Button||c is ComboBox)&&c!=cancelInstall)c.Enabled=on;}
    private async void Ask(string action,string link){if(busy)return;busy=true;Enable(false);Say("서버에 확인 중입니다…");
        try{Dictionary<string,object> answer=await Task.Run(()=>Online.Call(action,link));object state=Online.Value(answer,"state"),newLink=Online.Value(answer,"link");
            if(newLink is string){transfer.Text=(string)newLink;Say("이전용 링크를 확인했습니다. 아래 링크를 복사해 새 PC에서 다운로드하세요.\n이 창을 다시 열어도 서버에서 링크를 찾아 표시합니다.");}
            else if("trial".Equals(state))Say("무료 체험 인증 완료 / Trial active\n남은 시간: ",Convert.ToString(Online.Value(answer,"minutes")),"분. VEGAS에서 DLL을 실행하세요.");
            else if("licensed".Equals(state))Say("정식 인증이 확인되었습니다. VEGAS에서 온라인 DLL을 실행하세요.");
            else Say("24시간 무료 체험을 시작하거나 구매 링크로 정식 인증하세요.\n이미 체험 중이면 자동 인증 / 상태 확인을 누르세요.");}
        catch(Exception e){if(action=="deactivate")Say(e.Message,"\n해제가 처리됐을 수 있습니다. ‘해제 후 링크 다시 찾기’를 눌러주세요.");else Say(e.Message);}
        finally{busy=false;if(!IsDisposed)Enable(true);}}
    /// <summary>
    /// An ffmpeg.exe already in the folder is kept; otherwise FFmpegSetup installs one after the
    /// confirm text, with its progress in the status line.
    /// </summary>
    private async void InstallFFmpeg(){if(busy)return;string folder=Online.Folder;if(File.Exists(Path.Combine(folder,"ffmpeg.exe"))){Say("ffmpeg.exe가 이미 있습니다. 기존 파일을 그대로 사용합니다.");return;}
        if(!Confirm("FFmpeg 9.0.2 (GPL v3)를 Gyan의 공식 GitHub 배포처에서 직접 받습니다.\n약 115MB 다운로드와 설치 공간이 필요합니다. 설치할까요?\n배포처: github.com/GyanD/codexffmpeg","FFmpeg 설치"))return;
        busy=true;Enable(false);cancelInstall.Enabled=true;downloadCancel=new CancellationTokenSource();Say("다운로드 준비 중…");
        try{FFmpegSetup.Translate=Localization.Translate;CancellationToken token=downloadCancel.Token;IProgress<string> progress=new Progress<string>(m=>{if(busy&&!IsDisposed)Say(m);});
            await Task.Run(()=>FFmpegSetup.Install(folder,delegate(int pct,string m){progress.Report(m+" ("+pct+"%)");},token));Say("FFmpeg 설치 완료. VEGAS에서 무음컷를 실행할 수 있습니다.");}
        catch(Exception e){if(downloadCancel.IsCancellationRequested)Say("다운로드를 취소했습니다. 다시 설치 버튼을 누르면 됩니다.");else Say("설치 실패: ",e.Message,"\n폴더 쓰기 권한과 인터넷 연결을 확인하세요. 인증은 변경되지 않았습니다.");}
        finally{downloadCancel.Dispose();downloadCancel=null;busy=false;if(!IsDisposed){Enable(true);cancelInstall.Enabled=false;}}}
}
