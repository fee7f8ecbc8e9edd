/*
 * Drives silence detection and silence editing in the VEGAS timeline from a dark Windows Forms
 * window. Detect checks the one selected audio event and runs FFmpeg's silencedetect filter on the
 * matching part of its source file in the background. It parses the log and, in one undo step,
 * replaces the old silence Regions with new ones. Edit deletes checked or all Regions either in
 * place or by closing the gaps. Every timeline access goes through InVegas. A shared busy flag and
 * a timeline stamp stop overlapping jobs and keep results from landing on a timeline that changed
 * meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ScriptPortal.Vegas;
using Region=ScriptPortal.Vegas.Region;
using SilenceCutTools;
using System.Diagnostics;

/// <summary>
/// All UI text is written in Korean and passed through T, so the Korean string is also the lookup
/// key for its translation.
/// </summary>
public class StudioForm : Form {
    private bool english = true;
    private ComboBox language;
    private readonly Dictionary<Control, string> textBindings = new Dictionary<Control, string>();
    /// <summary>
    /// Passes the Korean source text and the current language flag to UiStrings.Get.
    /// </summary>
    private string T(string text) { return UiStrings.Get(text, english); }
    /// <summary>
    /// Appends a timestamp, the VEGAS scripting assembly name and the full exception to
    /// diagnostics.log in the prefs folder, ignoring any failure while writing.
    /// </summary>
    private void LogError(Exception e){try{Directory.CreateDirectory(prefs);File.AppendAllText(Path.Combine(prefs,"diagnostics.log"),DateTime.Now.ToString("s")+" | "+typeof(Vegas).Assembly.FullName+Environment.NewLine+e.ToString()+Environment.NewLine);}catch{}}
    /// <summary>
    /// Shows a read-only message box with the dark theme. In confirm mode both Enter and Escape map
    /// to Cancel, so only clicking Continue returns DialogResult.Yes.
    /// </summary>
    private DialogResult Prompt(string message,string title,bool confirm){using(Form d=new Form()){d.Text=title;d.BackColor=bg;d.ForeColor=Color.White;d.Font=this.Font;d.AutoScaleMode=AutoScaleMode.None;d.ClientSize=new Size(590,300);d.FormBorderStyle=FormBorderStyle.FixedDialog;d.MaximizeBox=false;d.MinimizeBox=false;d.StartPosition=FormStartPosition.CenterParent;TextBox b=new TextBox{Left=24,Top=22,Width=542,Height=205,Text=message,Multiline=true,ReadOnly=true,ScrollBars=ScrollBars.Vertical,BorderStyle=BorderStyle.None,BackColor=bg,ForeColor=Color.White};d.Controls.Add(b);var ok=new RoundButton{Text=T(confirm?"계속":"확인"),Left=confirm?320:440,Top=246,Width=126,Height=38,BackColor=Color.FromArgb(54,125,221),ForeColor=Color.White,DialogResult=confirm?DialogResult.Yes:DialogResult.OK};d.Controls.Add(ok);if(confirm){var no=new RoundButton{Text=T("취소"),Left=456,Top=246,Width=110,Height=38,BackColor=panel,ForeColor=Color.White,DialogResult=DialogResult.Cancel};d.Controls.Add(no);d.CancelButton=no;d.AcceptButton=no;}else{d.AcceptButton=ok;d.CancelButton=ok;}return d.ShowDialog(this);}}
    /// <summary>
    /// Remembers the Korean source text for each control so ApplyLanguage can translate it again
    /// later.
    /// </summary>
    private void SetText(Control c,string text){textBindings[c]=text;c.Text=T(text);}
    /// <summary>
    /// Regions are always named in Korean, as "침묵 " plus a number. In English, Substring(3) drops
    /// that three-character prefix, so "침묵 07" is shown as "Silence 07".
    /// </summary>
    private string DisplayRegion(string name){return english&&name.StartsWith("침묵 ")?"Silence "+name.Substring(3):name;}
    private double summaryTotal;private void UpdateSummary(){summary.Text=string.Format(T("침묵 {0}개  /  총 {1:0.00}초"),regions.Count,summaryTotal);}
    /// <summary>
    /// The summary label is skipped here because UpdateSummary rebuilds it from the count and total
    /// rather than from a stored text.
    /// </summary>
    private void ApplyLanguage(){DalvoLor.Localization.Korean=!english;Text=T("DalvoLor Silence Cut Pro · v1.0.0");foreach(var pair in textBindings)if(pair.Key!=summary)pair.Key.Text=T(pair.Value);string[] cols={"구간","시작 (초)","끝 (초)","길이 (초)"};
        // Row titles come from the label part of each item's Tag, which stores
        // label|position|length.
        for(int c=0;c<cols.Length;c++)list.Columns[c].Text=T(cols[c]);for(int i=0;i<list.Items.Count;i++)if(list.Items[i].Tag is string)list.Items[i].Text=DisplayRegion(((string)list.Items[i].Tag).Split('|')[0]);UpdateSummary();list.Invalidate();foreach(Control c in settings.Controls)if(c is BlueSlider)c.AccessibleName=T("설정 조절");}
    private readonly Func<Action,Task> hostInvoke;
    /// <summary>
    /// With a host delegate, the work runs through it. With neither a host nor a Vegas object, the
    /// work is skipped and a completed task is returned. A Vegas object without a host is refused.
    /// </summary>
    private Task InVegas(Action work){
        if(hostInvoke!=null)return hostInvoke(work);
        if(vegas!=null)throw new InvalidOperationException("Open this tool from Tools > Extensions.");
        return Task.FromResult(true);
    }
    private Vegas vegas;
    /// <summary>
    /// Regions is the list built by engine.GetSilenceRegions. ListView rows are created in the same
    /// order, so a row index is also an index into regions.
    /// </summary>
    private SilenceEngine engine = new SilenceEngine();
    private List<Region> regions = new List<Region>();
    private Color bg=Color.FromArgb(24,33,45), panel=Color.FromArgb(36,49,67), muted=Color.FromArgb(168,184,205), accent=Color.FromArgb(100,169,246);
    private NumericUpDown db,minimum,protect;private TextBox ffmpeg;private ListView list;private Label status,summary,source;
    private Panel settings,actions;private Button detect,cancel,installFFmpeg,browseFFmpeg;private CancellationTokenSource downloadCancel;private bool busy;
    /// <summary>
    /// cancelled is read inside background tasks, so it is volatile. process holds the running
    /// FFmpeg so the Cancel button and closing the form can kill it.
    /// </summary>
    private volatile bool cancelled;private Process process;private string prefs=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"DalvoLor","dalvolor-silencecutpro");
    public StudioForm(Vegas v,string configPath=null,Func<Action,Task> hostOperation=null) {
        // The language file switches to English only when it holds exactly "en". A missing or
        // unreadable file keeps the default.
        hostInvoke=hostOperation;if(configPath!=null)prefs=configPath;try{string languagePath=Path.Combine(prefs,"language.txt");if(File.Exists(languagePath))english=File.ReadAllText(languagePath).Trim()=="en";}catch{}
        vegas = v;
        Text=T("DalvoLor Silence Cut Pro · v1.0.0");BackColor=bg;ForeColor=Color.White;Font=new Font("Malgun Gothic",12,FontStyle.Regular,GraphicsUnit.Pixel);AutoScaleMode=AutoScaleMode.None;ClientSize=new Size(1040,810);FormBorderStyle=FormBorderStyle.FixedSingle;MaximizeBox=false;StartPosition=FormStartPosition.CenterScreen;
        LabelAt(this,"DalvoLor Silence Cut Pro",30,25,800,48,Color.White,26);LabelAt(this,"Professional Editing Tools for VEGAS Pro",32,82,800,30,muted,12);
        LabelAt(this,"CUSTOMER  1.0.0",860,24,150,24,accent,10);language=new ComboBox{Left=850,Top=68,Width=160,DropDownStyle=ComboBoxStyle.DropDownList,BackColor=panel,ForeColor=Color.White};language.Items.AddRange(new[]{"한국어","English"});Controls.Add(language);
        var divider=new Panel{Left=30,Top=127,Width=980,Height=1,BackColor=Color.FromArgb(57,71,91)};Controls.Add(divider);LabelAt(this,"01   탐지 설정",30,151,310,28,accent,11);LabelAt(this,"02   침묵 구간 확인",388,151,500,28,accent,11);
        settings=new RoundPanel{Left=30,Top=191,Width=330,Height=390,BackColor=panel};Controls.Add(settings);
        // Threshold runs from -100 to 0 dB in steps of 1, with a default of -35. Minimum silence
        // runs from 0.1 to 60 s with a default of 0.8 and uses a square-root slider. Protection
        // runs from 0 to 1 s with a default of 0.15.
        LabelAt(settings,"침묵 기준 (dB)",20,24,190,24,Color.White,10);db=Number(settings,213,20,-100,0,-35,1,1);AddSlider(settings,20,65,db,false);
        LabelAt(settings,"최소 침묵 시간 (초)",20,116,190,24,Color.White,10);minimum=Number(settings,213,112,.1M,60,.8M,2,.1M);AddSlider(settings,20,157,minimum,true);
        LabelAt(settings,"말 앞뒤 보호 시간 (초)",20,208,190,24,Color.White,10);protect=Number(settings,213,204,0,1,.15M,2,.01M);AddSlider(settings,20,249,protect,false);
        LabelAt(settings,"말의 시작과 끝을 보호합니다.\n보호 시간의 2배 이하인 침묵은 제외합니다.",20,298,294,52,muted,9);
        ButtonAt(settings,"기본값 복원",20,350,290,30,(s,e)=>ResetDefaults(),false);
        detect=ButtonAt(this,"침묵 탐지 시작",30,598,330,56,(s,e)=>Detect(),true);
        var resultPanel=new RoundPanel{Left=388,Top=191,Width=622,Height=310,BackColor=panel};Controls.Add(resultPanel);
        list=new ListView{Left=16,Top=16,Width=590,Height=278,View=View.Details,CheckBoxes=true,FullRowSelect=true,HideSelection=false,BackColor=panel,ForeColor=Color.White,BorderStyle=BorderStyle.None};
        list.Columns.Add(T("구간"),110);list.Columns.Add(T("시작 (초)"),150);list.Columns.Add(T("끝 (초)"),150);list.Columns.Add(T("길이 (초)"),180);resultPanel.Controls.Add(list);
        list.OwnerDraw=true;list.DrawColumnHeader+=(sender,e)=>{using(var b=new SolidBrush(Color.FromArgb(41,49,62)))e.Graphics.FillRectangle(b,e.Bounds);TextRenderer.DrawText(e.Graphics,e.Header.Text,list.Font,new Rectangle(e.Bounds.X+8,e.Bounds.Y,e.Bounds.Width-8,e.Bounds.Height),muted,TextFormatFlags.VerticalCenter);};
        // Double-clicking a row moves the VEGAS cursor to the Region with that index.
        list.DrawItem+=(sender,e)=>{e.DrawDefault=true;};list.DrawSubItem+=(sender,e)=>{e.DrawDefault=true;};list.DoubleClick+=async (s,e)=>{if(vegas==null||list.SelectedIndices.Count==0)return;try{await InVegas(()=>{vegas.Transport.CursorPosition=regions[list.SelectedIndices[0]].Position;vegas.UpdateUI();});}catch(Exception ex){Error(ex);}};
        summary=LabelAt(this,"감지된 침묵 0개",388,516,455,26,accent,10);LabelAt(this,"더블클릭하여 해당 위치로 이동",388,548,430,22,muted,8);
        // Checks every row unless all are already checked, in which case it unchecks them all.
        ButtonAt(this,"전체 체크 / 해제",850,516,160,36,(s,e)=>{bool check=list.CheckedItems.Count!=list.Items.Count;foreach(ListViewItem i in list.Items)i.Checked=check;},false);
        actions=new RoundPanel{Left=388,Top=582,Width=622,Height=112,BackColor=panel};Controls.Add(actions);
        ButtonAt(actions,"체크 구간 삭제",14,16,187,46,(s,e)=>Edit(1),false);ButtonAt(actions,"전체 삭제",215,16,178,46,(s,e)=>Edit(2),false);ButtonAt(actions,"전체 삭제 + 당기기",407,16,201,46,(s,e)=>Edit(3),true);
        LabelAt(actions,"빈 공간 유지",24,76,177,22,muted,8);LabelAt(actions,"빈 공간 유지",225,76,168,22,muted,8);LabelAt(actions,"모든 트랙을 함께 이동",417,76,191,22,muted,8);
        LabelAt(this,"FFmpeg",30,674,60,24,muted,8);ffmpeg=new TextBox{Left=92,Top=672,Width=188,BackColor=panel,ForeColor=Color.White,BorderStyle=BorderStyle.FixedSingle,Text=Path.Combine(DalvoLor.Online.Folder,"ffmpeg.exe")};
        Controls.Add(ffmpeg);browseFFmpeg=ButtonAt(this,"찾기",290,668,70,29,(s,e)=>{using(var f=new OpenFileDialog{Filter="FFmpeg|ffmpeg.exe"}){if(f.ShowDialog(this)==DialogResult.OK){ffmpeg.Text=f.FileName;SavePrefs();}}},false);
        installFFmpeg=ButtonAt(this,"FFmpeg 다운로드 / 설치",30,707,330,34,(s,e)=>InstallFFmpeg(),false);source=LabelAt(this,"오디오 클립 하나를 선택한 후 실행하세요.",30,762,820,22,muted,9);
        status=LabelAt(this,"준비됨 · 탐지는 Region만 생성하며, 편집은 확인 후 실행합니다.",30,786,850,22,Color.White,8);
        // One button cancels both jobs: it sets the flag, cancels any download token and kills a
        // running FFmpeg process.
        cancel=ButtonAt(this,"탐지 취소",888,764,122,34,(s,e)=>{cancelled=true;if(downloadCancel!=null)downloadCancel.Cancel();try{if(process!=null&&!process.HasExited)process.Kill();}catch{}},false);
        cancel.Visible=false;language.SelectedIndex=english?1:0;language.SelectedIndexChanged+=(s,e)=>{english=language.SelectedIndex==1;ApplyLanguage();try{Directory.CreateDirectory(prefs);File.WriteAllText(Path.Combine(prefs,"language.txt"),english?"en":"ko");}catch{SetText(status,"언어 설정을 저장하지 못했습니다. 다음 실행에는 유지되지 않을 수 있습니다.");}};LoadPrefs();ApplyLanguage();
        // Each time the window is activated, the list is refreshed from the timeline after the
        // current event finishes. Closing by the user is refused while a job is busy.
        Activated+=(s,e)=>{if(IsHandleCreated)BeginInvoke((Action)SyncTimeline);}; FormClosing+=(s,e)=>{if(busy && e.CloseReason==CloseReason.UserClosing){e.Cancel=true;SetText(status,"탐지를 취소한 뒤 창을 닫아주세요.");}};
    }
    protected override void OnFormClosed(FormClosedEventArgs e) {
        cancelled=true;try{if(process!=null&&!process.HasExited)process.Kill();}catch{}
        base.OnFormClosed(e);
    }
    /// <summary>
    /// Sizes are given in points and converted to pixels at 96 DPI. For example, 12 becomes 16 px.
    /// </summary>
    private Label LabelAt(Control p,string text,int x,int y,int w,int h,Color c,float size){var l=new StableLabel{Text=text,Left=x,Top=y,Width=w,Height=h,ForeColor=c,Font=new Font("Malgun Gothic",size*96/72,FontStyle.Regular,GraphicsUnit.Pixel),AutoEllipsis=true,BackColor=p.BackColor};p.Controls.Add(l);SetText(l,text);return l;}
    private Button ButtonAt(Control p,string text,int x,int y,int w,int h,EventHandler click,bool primary){RoundButton b=new RoundButton();b.Text=text;b.Left=x;b.Top=y;b.Width=w;b.Height=h;b.FlatStyle=FlatStyle.Flat;b.BackColor=primary?Color.FromArgb(54,125,221):Color.FromArgb(54,72,96);b.ForeColor=Color.White;b.Cursor=Cursors.Hand;b.Font=new Font("Malgun Gothic",10f*96/72,FontStyle.Regular,GraphicsUnit.Pixel);b.FlatAppearance.BorderSize=0;b.Click+=click;p.Controls.Add(b);SetText(b,text);return b;}
    private NumericUpDown Number(Control p,int x,int y,decimal min,decimal max,decimal val,int digits,decimal step){var n=new NumericUpDown{Left=x,Top=y,Width=96,Minimum=min,Maximum=max,Value=val,DecimalPlaces=digits,Increment=step,BackColor=panel,ForeColor=muted,Font=new Font("Segoe UI",12f*96/72,FontStyle.Regular,GraphicsUnit.Pixel),BorderStyle=BorderStyle.None,TextAlign=HorizontalAlignment.Right};p.Controls.Add(n);return n;}
    private void AddSlider(Control p,int x,int y,NumericUpDown number,bool curved){BlueSlider s=new BlueSlider();s.Left=x;s.Top=y;s.Width=290;s.Height=26;s.BackColor=panel;s.AccessibleName=T("설정 조절");p.Controls.Add(s);
        // The slider position is the field's fraction of its range, square-rooted when curved. For
        // minimum 0.8, r = 0.7/59.9 ≈ 0.0117, so the slider sits at about 0.108, which gives short
        // durations more travel.
        Action update=delegate{double r=(double)((number.Value-number.Minimum)/(number.Maximum-number.Minimum));s.Value=curved?Math.Sqrt(r):r;};
        // The reverse mapping squares the slider value, then rounds to the field's decimals and
        // clamps. A curved slider at 0.5 gives 0.1 + 59.9 × 0.25 = 15.075, which rounds to 15.08.
        s.Changed+=(a,b)=>{double m=curved?s.Value*s.Value:s.Value;decimal n=number.Minimum+(number.Maximum-number.Minimum)*(decimal)m;number.Value=Math.Min(number.Maximum,Math.Max(number.Minimum,Math.Round(n,number.DecimalPlaces)));};
        number.ValueChanged+=(a,b)=>{update();if(p.IsHandleCreated)p.Invalidate(true);};update();}
    /// <summary>
    /// The install folder is fixed; the path box only receives it after success. All inputs stay
    /// disabled until the finally block, and the Cancel button is relabelled for the download.
    /// </summary>
    private async void InstallFFmpeg(){if(busy)return;string folder=DalvoLor.Online.Folder,target=Path.Combine(folder,"ffmpeg.exe");busy=true;cancelled=false;downloadCancel=new CancellationTokenSource();installFFmpeg.Enabled=false;browseFFmpeg.Enabled=false;language.Enabled=false;settings.Enabled=false;detect.Enabled=false;actions.Enabled=false;ffmpeg.Enabled=false;cancel.Visible=true;SetText(cancel,"취소");
        // Progress messages are marshalled back to the UI thread and shown only while the form is
        // alive and the job is still running.
        try{SilenceCutTools.FFmpegSetup.Translate=T;SetText(status,"FFmpeg 다운로드 준비 중…");var token=downloadCancel.Token;IProgress<string> progress=new Progress<string>(message=>{if(!IsDisposed&&busy)status.Text=message;});
            // An existing ffmpeg.exe is not downloaded again. Instead its hash must equal the
            // fixed string, otherwise the install fails. Otherwise it is installed with percent
            // progress and the cancel token.
            await Task.Run(()=>{if(File.Exists(target)){if(SilenceCutTools.FFmpegSetup.HashFile(target)!=SilenceCutTools.FFmpegSetup.ExeHash)throw new Exception(T("기존 FFmpeg 파일 검증에 실패했습니다. 찾기 버튼으로 사용할 파일을 선택하세요."));}else SilenceCutTools.FFmpegSetup.Install(folder,delegate(int pct,string message){progress.Report(message+" ("+pct+"%)");},token);});
            ffmpeg.Text=target;SavePrefs();SetText(status,"FFmpeg 설치 완료. 침묵 탐지를 시작할 수 있습니다.");}
        catch(Exception e){if(cancelled)SetText(status,"FFmpeg 설치를 취소했습니다.");else Error(e);}
        finally{downloadCancel.Dispose();downloadCancel=null;busy=false;if(!IsDisposed){installFFmpeg.Enabled=true;browseFFmpeg.Enabled=true;language.Enabled=true;settings.Enabled=true;detect.Enabled=true;actions.Enabled=regions.Count>0;ffmpeg.Enabled=true;cancel.Visible=false;SetText(cancel,"탐지 취소");}}}
    /// <summary>
    /// Only the three detection fields are reset; the FFmpeg path is left alone.
    /// </summary>
    private void ResetDefaults(){db.Value=-35;minimum.Value=.8M;protect.Value=.15M;}
    /// <summary>
    /// Only the FFmpeg path is stored, on the first line, so the detection values return to
    /// defaults on every launch.
    /// </summary>
    private void LoadPrefs(){ResetDefaults();try{string path=Path.Combine(prefs,"settings.txt");if(File.Exists(path)){string[] a=File.ReadAllLines(path);if(a.Length>0)ffmpeg.Text=a[0];}}catch{SetText(status,"저장된 설정을 읽지 못했습니다. 값을 확인하세요.");}}
    private void SavePrefs(){Directory.CreateDirectory(prefs);File.WriteAllLines(Path.Combine(prefs,"settings.txt"),new[]{ffmpeg.Text});}
    /// <summary>
    /// Installs a WinForms context so code after await resumes on this UI thread. If reading the
    /// timeline fails, the list is emptied and editing is disabled rather than showing stale rows.
    /// </summary>
    private async void SyncTimeline(){SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());if(vegas==null||busy||IsDisposed)return;try{await InVegas(()=>{RefreshRegions();AudioEvent selected=SelectedAudio();SetText(source,selected!=null&&selected.ActiveTake!=null?"분석 대상 · "+Path.GetFileName(selected.ActiveTake.Media.FilePath):"오디오 클립 하나를 선택한 후 실행하세요.");});}catch(Exception e){LogError(e);regions.Clear();list.Items.Clear();actions.Enabled=false;}}
    /// <summary>
    /// Builds a fingerprint of the project: every event's identity hash, start, length, rate, media
    /// path and take offset, plus every Region's label, position and length. Any difference between
    /// two stamps means the timeline changed.
    /// </summary>
    private string TimelineStamp(){StringBuilder b=new StringBuilder();b.Append(vegas.Project.GetHashCode()).Append('|');foreach(Track t in vegas.Project.Tracks)foreach(TrackEvent e in t.Events)b.Append(e.GetHashCode()).Append(':').Append(e.Start).Append(':').Append(e.Length).Append(':').Append(e.PlaybackRate).Append(':').Append(e.ActiveTake==null?"":e.ActiveTake.MediaPath).Append(':').Append(e.ActiveTake==null?"":e.ActiveTake.Offset.ToString()).Append('|');foreach(Region r in vegas.Project.Regions)b.Append(r.Label).Append(':').Append(r.Position).Append(':').Append(r.Length).Append('|');return b.ToString();}
    /// <summary>
    /// Returns null both when no audio event is selected and as soon as a second selected one is
    /// found.
    /// </summary>
    private AudioEvent SelectedAudio(){AudioEvent selected=null;foreach(Track t in vegas.Project.Tracks)foreach(TrackEvent e in t.Events)if(e is AudioEvent && e.Selected){if(selected!=null)return null;selected=(AudioEvent)e;}return selected;}
    /// <summary>
    /// Logs the error and shows the message in a dialog; the status line gets the message passed
    /// through UiStrings.Korean.
    /// </summary>
    private void Error(Exception e){LogError(e);SetText(status,"작업 중단 · "+UiStrings.Korean(e.Message));Prompt(e.Message,"DalvoLor Silence Cut Pro",false);}
    /// <summary>
    /// Check marks are carried over by the Tag key, so a row stays checked only if its label,
    /// position and length are all unchanged.
    /// </summary>
    private void RefreshRegions(){HashSet<string> oldChecked=new HashSet<string>();foreach(ListViewItem item in list.CheckedItems)if(item.Tag is string)oldChecked.Add((string)item.Tag);
        // Times are shown in seconds. A Region at 12.5 s lasting 0.75 s shows 12.500, 13.250 and
        // 0.750, and its length is added to the summary total.
        regions=engine.GetSilenceRegions(vegas);list.Items.Clear();double total=0;foreach(Region r in regions){double s=r.Position.ToMilliseconds()/1000,l=r.Length.ToMilliseconds()/1000;total+=l;var item=new ListViewItem(new[]{DisplayRegion(r.Label),s.ToString("0.000"),(s+l).ToString("0.000"),l.ToString("0.000")});item.Tag=r.Label+"|"+r.Position+"|"+r.Length;item.Checked=oldChecked.Contains((string)item.Tag);list.Items.Add(item);}summaryTotal=total;UpdateSummary();actions.Enabled=regions.Count>0;}
    private async void Detect(){SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());if(vegas==null||busy)return;double length=0,offset=0,start=0,protect=0;string stamp=null,args,exe,mediaPath=null;List<SilenceSpan> usable=null,raw=null;try{
            // Inside the host call the code takes the stamp and validates the event. It must be
            // one selected audio event with an existing source file, run at normal speed, and lie
            // inside its source. With offset 2 s, length 10 s and a stream of 11.5 s, 12 exceeds
            // 11.501 and is refused. The file must also have exactly one audio stream.
            busy=true;detect.Enabled=false;actions.Enabled=false;DalvoLor.Activation.Ensure();await InVegas(delegate{RefreshRegions();stamp=TimelineStamp();AudioEvent ae=SelectedAudio();if(ae==null)throw new Exception(T("탐지할 오디오 이벤트를 정확히 하나만 선택해주세요."));Take take=ae.ActiveTake;if(take==null||take.Media==null||!File.Exists(take.Media.FilePath))throw new Exception(T("원본 오디오 파일을 찾을 수 없습니다."));if(Math.Abs(ae.PlaybackRate-1)>.000001)throw new Exception(T("속도가 변경된 이벤트는 지원하지 않습니다. 원래 속도의 오디오를 선택해주세요."));length=ae.Length.ToMilliseconds()/1000;offset=take.Offset.ToMilliseconds()/1000;start=ae.Start.ToMilliseconds()/1000;mediaPath=take.Media.FilePath;if(offset<0||offset+length>take.MediaStream.Length.ToMilliseconds()/1000+.001)throw new Exception(T("원본 범위를 벗어나거나 반복 재생되는 이벤트는 지원하지 않습니다."));int audioStreams=0;foreach(MediaStream stream in take.Media.Streams)if(stream is AudioStream)audioStreams++;if(audioStreams!=1)throw new Exception(T("여러 오디오 스트림이 있는 파일입니다. 사용할 오디오를 단일 WAV 파일로 준비해주세요."));});
            // -ss and -t cut the source to the part under the event, and asetpts resets
            // timestamps, so reported silence times are relative to the event's start.
            // InvariantCulture keeps decimal points in the numbers. The silencedetect log arrives
            // on stderr, which is read to the end. A failed exit is reported only if not
            // cancelled, with the last 1200 characters of the log.
            if(!File.Exists(ffmpeg.Text))throw new Exception(T("FFmpeg 찾기를 눌러 ffmpeg.exe를 선택해주세요."));if(regions.Count>0 && Prompt(T("기존 침묵 Region을 모두 새 탐지 결과로 교체할까요?"),T("다시 탐지"),true)!=DialogResult.Yes)return;SavePrefs();protect=(double)this.protect.Value;args=string.Format(CultureInfo.InvariantCulture,"-nostdin -hide_banner -loglevel info -ss {0} -t {1} -i \"{2}\" -map 0:a:0 -vn -sn -dn -af \"asetpts=PTS-STARTPTS,silencedetect=noise={3}dB:d={4}\" -f null -",offset,length,mediaPath,db.Value,minimum.Value);exe=ffmpeg.Text;busy=true;cancelled=false;installFFmpeg.Enabled=false;browseFFmpeg.Enabled=false;language.Enabled=false;settings.Enabled=false;detect.Enabled=false;actions.Enabled=false;list.Enabled=false;ffmpeg.Enabled=false;cancel.Visible=true;SetText(status,"오디오 분석 중… 취소하면 기존 Region을 유지합니다.");string output=await Task.Run(()=>{using(Process proc=new Process()){if(cancelled)return "";process=proc;proc.StartInfo=new ProcessStartInfo(exe,args){UseShellExecute=false,CreateNoWindow=true,RedirectStandardError=true};proc.Start();if(cancelled)proc.Kill();string text=proc.StandardError.ReadToEnd();proc.WaitForExit();if(!cancelled&&proc.ExitCode!=0)throw new Exception(T("FFmpeg 분석 실패. 원본 미디어와 FFmpeg 파일을 확인하세요.\n")+text.Substring(Math.Max(0,text.Length-1200)));process=null;return text;}});
            // Parsing twice, without and with protection, tells apart "no silence at all" and
            // "silence found but protection left nothing", and the dialog text follows which case
            // applies. Existing Regions are kept in both cases.
            if(IsDisposed)return;if(cancelled){SetText(status,"탐지를 취소했습니다. 기존 Region을 유지했습니다.");return;}raw=Detection.Parse(output,length,0);usable=Detection.Parse(output,length,protect);if(usable.Count==0){string reason=raw.Count>0?T("침묵은 찾았지만 앞뒤 보호 시간을 적용하면 남는 구간이 없습니다. 보호 시간을 줄이거나 더 긴 침묵을 사용하세요."):T("현재 기준에 맞는 침묵이 없습니다. -40 dB보다 -30 dB가 더 많은 소리를 침묵으로 봅니다. 최소 침묵 시간을 줄여보세요. 원본 오디오를 분석하므로 VEGAS 볼륨과 FX는 반영되지 않습니다.");SetText(status,"탐지 결과 0개 · 기존 Region을 유지했습니다.");Prompt(reason,T("탐지 결과 안내"),false);return;}
            // The stamp taken before analysis must still match, so spans are never placed on a
            // timeline that moved during the run.
            await InVegas(delegate{DalvoLor.Activation.Ensure();if(stamp!=TimelineStamp())throw new Exception(T("분석 중 타임라인이 변경되었습니다. 결과를 적용하지 않았습니다. 다시 탐지해주세요."));
                // Removing the old silence Regions and adding the new ones happen in one undo
                // step.
                using(UndoBlock undo=new UndoBlock(T("DalvoLor 침묵 탐지")))
                    {
                        // 1. delete old regions
                        foreach(Region old in engine.GetSilenceRegions(vegas))
                            vegas.Project.Regions.Remove(old);
                        
                        // 2. add new regions
                        int n=0;
                        // Span times are relative to the event, so the event start is added. With
                        // the event at 30 s, a span from 1.2 to 2.0 becomes a Region at 31.2 s
                        // lasting 0.8 s, named "침묵 01", "침묵 02" and so on in order.
                        foreach(SilenceSpan span in usable)
                            vegas.Project.Regions.Add(new Region(
                                Timecode.FromSeconds(start+span.Start),
                                Timecode.FromSeconds(span.End-span.Start),
                                "침묵 "+(++n).ToString("00")
                            ));
                    }
                // Rebuilds the list inside the same host call, so regions and the rows match the
                // Regions just written.
                RefreshRegions();
                vegas.UpdateUI();
            });
            SetText(status,"탐지 완료 · 구간을 확인하고 아래 편집 버튼을 선택하세요.");}
        catch(Exception e){Error(e);}
        finally{process=null;busy=false;if(!IsDisposed){installFFmpeg.Enabled=true;browseFFmpeg.Enabled=true;language.Enabled=true;settings.Enabled=true;detect.Enabled=true;actions.Enabled=regions.Count>0;list.Enabled=true;ffmpeg.Enabled=true;cancel.Visible=false;}}
    }
    /// <summary>
    /// Mode 1 deletes checked Regions and keeps the gaps. Mode 2 deletes all of them and keeps the
    /// gaps. Mode 3 deletes all of them and pulls later events on every track forward.
    /// </summary>
    private async void Edit(int mode){SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());if(vegas==null||busy)return;
        busy=true;detect.Enabled=false;actions.Enabled=false;
        try{await InVegas(delegate{
                DalvoLor.Activation.Ensure();
                RefreshRegions();
                List<Region> selected=new List<Region>();
                // Checked state is read by row index, which holds because RefreshRegions has just
                // rebuilt regions and rows together.
                for(int j=0;j<regions.Count;j++)if(mode!=1 || list.Items[j].Checked)selected.Add(regions[j]);
                if(selected.Count==0)throw new Exception(T("삭제할 구간 왼쪽의 체크박스를 선택해주세요."));
                // Each Region must be valid with a positive length, and each must end at or before
                // the next one starts. Overlaps are refused before anything is deleted.
                for(int j=0;j<selected.Count;j++){Region r=selected[j];if(!r.IsValid()||r.Length<=Timecode.FromSeconds(0))throw new Exception(T("유효하지 않은 구간입니다. 창을 다시 열어주세요."));if(j>0 && selected[j-1].Position+selected[j-1].Length>r.Position)throw new Exception(T("겹친 침묵 Region이 있습니다. 다시 탐지해주세요."));}
                // A locked event blocks the edit if it overlaps any chosen Region. In mode 3 it
                // also blocks if it starts at or after a Region's end, because such events would
                // be moved.
                foreach(Track t in vegas.Project.Tracks)foreach(TrackEvent e in t.Events)if(e.Locked)foreach(Region r in selected)if((e.Start<r.Position+r.Length && e.End>r.Position) || (mode==3 && e.Start>=r.Position+r.Length))throw new Exception(T("편집 범위에 잠긴 이벤트가 있습니다. 잠금을 해제한 후 실행해주세요."));
                string modeText=mode==3?T("삭제한 시간만큼 모든 트랙의 뒤쪽 이벤트를 당깁니다.\n일반 마커·Region 및 트랙 자동화는 이동하지 않습니다."):T("빈 공간은 유지합니다.");
                // The project and stamp are captured before the modal prompt, then compared after
                // it, so edits made while the dialog was open cancel the run.
                Project beforeProject=vegas.Project;string beforeStamp=TimelineStamp();
                if(Prompt(selected.Count+T("개 구간을 모든 트랙에서 삭제합니다.\n")+modeText+T("\n\n복사한 프로젝트에서 먼저 테스트하세요. 실행할까요?"),T("편집 확인"),true)!=DialogResult.Yes)return;
                if(!object.Equals(beforeProject,vegas.Project)||beforeStamp!=TimelineStamp())throw new Exception(T("분석 중 타임라인이 변경되었습니다. 결과를 적용하지 않았습니다. 다시 탐지해주세요."));DalvoLor.Activation.Ensure();
                // Deleting from the last Region backwards means closing a gap never moves the
                // Regions that are still waiting to be processed.
                selected.Reverse();
                // The undo block is disposed in finally, so the deletions and the renumbering form
                // one undo step even if a deletion throws.
                UndoBlock undo=new UndoBlock(T("DalvoLor 침묵 편집"));
                // The third flag closes gaps only in mode 3, and the fourth is set only for
                // checked deletion.
                try{foreach(Region r in selected)engine.DeleteSilence(vegas,r,mode==3,mode==1);
                    engine.RenumberRegions(vegas);
                }
                finally{if(undo!=null)undo.Dispose();}
                // The status text notes that checked deletion leaves its Regions in place, so a
                // later delete-all with closing can still use them.
                RefreshRegions();vegas.UpdateUI();SetText(status,"편집 완료 · 체크 구간 삭제는 Region을 남겨 이후 전체 당기기가 가능합니다.");
            });}
        catch(Exception e){Error(e);SetText(status,"편집 중 오류가 났다면 창을 닫고 VEGAS에서 실행 취소하세요.");}
        finally{busy=false;if(!IsDisposed){detect.Enabled=true;actions.Enabled=regions.Count>0;}}
    }
}
