/*
 * The silence window, opened through the extension's module as the host example opens it, and used
 * as a user does: the list, the licence check in front of detection and editing, the settings, the
 * FFmpeg path and install, the language, and closing while a job runs.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ScriptPortal.Vegas;
using SilenceCutTools;
using Xunit;

public class StudioFormTests {
    Vegas vegas;string wav;
    /// <summary>
    /// One selected event over a 3.5 s WAV and two silence Regions, the later one named first; the
    /// window opens and is activated as VEGAS activates it.
    /// </summary>
    StudioForm Open(string language){Support.Language(language);wav=Support.Wav(1,-1.5,1);vegas=VegasHost.Build(wav,new[]{wav,"1.1:1.3","0.2:0.5"});VegasHost.Open(vegas);
        StudioForm form=null;foreach(Form f in Application.OpenForms)if(f is StudioForm)form=(StudioForm)f;Activate(form);return form;}
    static void Activate(Form f){Support.Raise(f,"OnActivated");for(int i=0;i<10;i++){Application.DoEvents();System.Threading.Thread.Sleep(5);}}
    static string Status(Form f){return Support.Field<Label>(f,"status").Text;}
    static string Rows(Form f){ListView list=Support.Field<ListView>(f,"list");string s="";foreach(ListViewItem i in list.Items)s+=(i.Checked?"[x] ":"")+i.Text+" "+i.SubItems[1].Text+" "+i.SubItems[3].Text+"; ";return s+Support.Field<Label>(f,"summary").Text;}

    [Fact] public void OpensThroughTheModuleWithTheTimelinesRegions(){
        using(StudioForm f=Open("ko")){Assert.Equal("분석 대상 · "+Path.GetFileName(wav),Support.Field<Label>(f,"source").Text);Assert.Equal("침묵 02 0.200 0.500; 침묵 01 1.100 1.300; 침묵 2개  /  총 1.80초",Rows(f));}
    }
    [Fact] public void DoubleClickMovesTheCursorToTheRow(){
        using(StudioForm f=Open("ko")){ListView list=Support.Field<ListView>(f,"list");list.Items[1].Selected=true;Support.Raise(list,"OnDoubleClick");Application.DoEvents();Assert.Equal(1100,vegas.Transport.CursorPosition.ToMilliseconds());}
    }
    /// <summary>
    /// A row keeps its check while its Region is unchanged; a changed Region comes back unchecked.
    /// </summary>
    [Fact] public void ActivationFollowsTheTimelineKeepingChecks(){
        using(StudioForm f=Open("ko")){ListView list=Support.Field<ListView>(f,"list");list.Items[0].Checked=true;list.Items[1].Checked=true;
            vegas.Project.Regions[0].Length=Timecode.FromSeconds(2);vegas.Project.Regions.Add(new Region(Timecode.FromSeconds(3),Timecode.FromSeconds(.25),"침묵 03"));Activate(f);
            Assert.Equal("[x] 침묵 02 0.200 0.500; 침묵 01 1.100 2.000; 침묵 03 3.000 0.250; 침묵 3개  /  총 2.75초",Rows(f));}
    }
    [Fact] public void CheckAllChecksThenClearsEveryRow(){
        using(StudioForm f=Open("ko")){Button all=Support.Find<Button>(f,"전체 체크 / 해제");ListView list=Support.Field<ListView>(f,"list");list.Items[0].Checked=true;
            all.PerformClick();Assert.Equal(2,list.CheckedItems.Count);all.PerformClick();Assert.Empty(list.CheckedItems);}
    }
    /// <summary>
    /// Detection and each edit stop at Ensure with the server's answer and leave the timeline as it
    /// was; with no server set, the answer is that it cannot be reached.
    /// </summary>
    [Theory]
    [InlineData("침묵 탐지 시작",true,"사용권이 없거나 취소되었습니다.")]
    [InlineData("체크 구간 삭제",true,"사용권이 없거나 취소되었습니다.")]
    [InlineData("전체 삭제",true,"사용권이 없거나 취소되었습니다.")]
    [InlineData("전체 삭제 + 당기기",true,"사용권이 없거나 취소되었습니다.")]
    [InlineData("전체 삭제 + 당기기",false,"인증 서버에 연결할 수 없습니다. 인터넷 연결을 확인하세요. 인증 없이 탐지나 편집을 실행하지 않습니다.")]
    public void DetectAndEditStopAtTheLicenceCheck(string button,bool server,string answer){
        using(StudioForm f=Open("ko"))using(server?Support.Server():null){Support.Field<ListView>(f,"list").Items[0].Checked=true;string before=Rows(f)+Track();
            Assert.Contains("|"+answer+"|",string.Join("\n",Support.Do(()=>Support.Find<Button>(f,button).PerformClick(),()=>!Support.Field<bool>(f,"busy"))));
            Activate(f);Assert.Equal(before,Rows(f)+Track());}
    }
    string Track(){string s="";foreach(TrackEvent e in vegas.Project.Tracks[0].Events)s+=" "+e.Start+"+"+e.Length;return s;}
    /// <summary>
    /// The number field moves its slider, the square-root curve for the minimum duration, and a
    /// click on the slider sets the field; 기본값 복원 brings back the defaults.
    /// </summary>
    [Fact] public void SettingsFollowTheirSlidersBothWays(){
        using(StudioForm f=Open("ko")){NumericUpDown db=Support.Field<NumericUpDown>(f,"db"),minimum=Support.Field<NumericUpDown>(f,"minimum");Panel settings=Support.Field<Panel>(f,"settings");
            BlueSlider dbSlider=null,minSlider=null;foreach(Control c in settings.Controls)if(c is BlueSlider){if(dbSlider==null)dbSlider=(BlueSlider)c;else if(minSlider==null)minSlider=(BlueSlider)c;}
            Assert.Equal(Math.Sqrt(.7/59.9),minSlider.Value,6);db.Value=-50;Assert.Equal(.5,dbSlider.Value,6);
            typeof(Control).GetMethod("OnMouseDown",System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).Invoke(minSlider,new object[]{new MouseEventArgs(MouseButtons.Left,1,145,13,0)});Assert.Equal(15.08M,minimum.Value);
            Support.Find<Button>(f,"기본값 복원").PerformClick();Assert.Equal(-35M,db.Value);Assert.Equal(.8M,minimum.Value);Assert.Equal(.15M,Support.Field<NumericUpDown>(f,"protect").Value);}
    }
    [Fact] public void ReadsTheSavedFFmpegPathAtStart(){
        Directory.CreateDirectory(Support.DataDir);File.WriteAllLines(Path.Combine(Support.DataDir,"settings.txt"),new[]{"/opt/ffmpeg/ffmpeg.exe"});
        try{using(StudioForm f=new StudioForm(null))Assert.Equal("/opt/ffmpeg/ffmpeg.exe",Support.Field<TextBox>(f,"ffmpeg").Text);}finally{File.Delete(Path.Combine(Support.DataDir,"settings.txt"));}
    }
    /// <summary>
    /// A downloaded ffmpeg.exe with the wrong hash installs nothing, and one already in the folder is
    /// checked and left as it is; either way the dialog says why and the path box is not changed.
    /// </summary>
    [Fact] public void InstallChecksTheExecutableBeforeUsingIt(){
        string target=Path.Combine(DalvoLor.Online.Folder,"ffmpeg.exe"),url=FFmpegSetup.Url;
        using(StudioForm f=Open("ko"))try{TextBox path=Support.Field<TextBox>(f,"ffmpeg");string was=path.Text;FFmpegSetup.Url=Support.Zip("ffmpeg-9.0.2-full_build/bin/ffmpeg.exe","not ffmpeg");
            Assert.Contains("|FFmpeg 실행 파일 검증에 실패했습니다.|",string.Join("\n",Support.Do(()=>Support.Find<Button>(f,"FFmpeg 다운로드 / 설치").PerformClick(),()=>!Support.Field<bool>(f,"busy"))));Assert.False(File.Exists(target));
            File.WriteAllText(target,"an older ffmpeg");
            Assert.Contains("|기존 FFmpeg 파일 검증에 실패했습니다. 찾기 버튼으로 사용할 파일을 선택하세요.|",string.Join("\n",Support.Do(()=>Support.Find<Button>(f,"FFmpeg 다운로드 / 설치").PerformClick(),()=>!Support.Field<bool>(f,"busy"))));
            Assert.Equal("an older ffmpeg",File.ReadAllText(target));Assert.Equal(was,path.Text);}
        finally{FFmpegSetup.Url=url;File.Delete(target);}
    }
    /// <summary>
    /// While the download waits on a server that never answers, closing is refused; 취소 stops it.
    /// </summary>
    [Fact] public void ClosingIsRefusedWhileADownloadRunsUntilItIsCancelled(){
        string url=FFmpegSetup.Url,hanging;
        using(StudioForm f=Open("ko"))using(Support.Hang(out hanging))try{FFmpegSetup.Url=hanging+"ffmpeg.zip";
            Support.Do(()=>Support.Find<Button>(f,"FFmpeg 다운로드 / 설치").PerformClick(),()=>Status(f)=="FFmpeg 다운로드 준비 중…");
            f.Close();Assert.False(f.IsDisposed);Assert.Equal("탐지를 취소한 뒤 창을 닫아주세요.",Status(f));
            Support.Do(()=>Support.Find<Button>(f,"취소").PerformClick(),()=>Status(f)=="FFmpeg 설치를 취소했습니다.");}
        finally{FFmpegSetup.Url=url;}
    }
    /// <summary>
    /// English relabels buttons, columns, Region names and the summary, is written to language.txt
    /// and holds at the next start.
    /// </summary>
    [Fact] public void LanguageSwitchesEverythingAndHolds(){
        using(StudioForm f=Open("ko")){Support.Field<ComboBox>(f,"language").SelectedIndex=1;
            Assert.NotNull(Support.Find<Button>(f,"Analyze silence"));Assert.Equal("Region",Support.Field<ListView>(f,"list").Columns[0].Text);Assert.Equal("Silence 02 0.200 0.500; Silence 01 1.100 1.300; 2 silent regions  /  1.80 sec total",Rows(f));
            Assert.Equal("en",File.ReadAllText(Path.Combine(Support.DataDir,"language.txt")));}
        using(StudioForm again=new StudioForm(null))Assert.NotNull(Support.Find<Button>(again,"Analyze silence"));
    }
}
