/*
 * The licence manager's window: its language, each button against the activation server's stand-in
 * in both languages, its answers with no server, an empty box or during a call, copying the link,
 * and installing FFmpeg through FFmpegSetup.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DalvoLor;
using SilenceCutTools;
using Xunit;

public class ManagerTests {
    static ManagerForm Open(string language){Support.Language(language);ManagerForm m=new ManagerForm();m.Show();Application.DoEvents();return m;}
    static string Status(Form m){return Support.Field<Label>(m,"status").Text;}
    /// <summary>
    /// Clicks the button shown for the Korean text in the current language, answers Yes to a confirm
    /// text and waits until the call is over.
    /// </summary>
    static string Click(ManagerForm m,string korean){Support.Do(()=>Support.Find<Button>(m,Localization.Translate(korean)).PerformClick(),()=>!Support.Field<bool>(m,"busy"),DialogResult.Yes);return Status(m);}

    /// <summary>
    /// The switch relabels the table's texts and rebuilds the status line the form composed.
    /// </summary>
    [Fact] public void OpensInTheSavedLanguageAndSwitches(){
        using(ManagerForm m=Open("ko")){Assert.Equal("DalvoLor Silence Cut Pro · 체험 / 정식 인증 · 1.3.1",m.Text);Assert.EndsWith(" 링크를 직접 복사해 보관하세요.",Click(m,"이전용 링크 복사"));
            Support.Find<ComboBox>(m,"한국어").SelectedIndex=1;
            Assert.Equal("DalvoLor Silence Cut Pro · Activation · 1.3.1",m.Text);Assert.NotNull(Support.Find<Button>(m,"Activate / Check Status"));Assert.EndsWith(" Copy and save the link yourself.",Status(m));
            Assert.Equal("en",File.ReadAllText(Localization.FilePath));}
    }
    /// <summary>
    /// Every server button reaches the stand-in and shows its refusal; a failed release also says it
    /// may have gone through.
    /// </summary>
    [Theory][InlineData("ko")][InlineData("en")]
    public void EachButtonShowsTheServersRefusal(string language){
        using(ManagerForm m=Open(language))using(Support.Server()){string refusal=Localization.Translate("사용권이 없거나 취소되었습니다.");Support.Field<TextBox>(m,"purchase").Text="https://example.invalid/buy/1234";
            foreach(string button in new[]{"자동 인증 / 상태 확인","24시간 체험 시작 / Start Trial","정식 구매 연결 / Activate Purchase","해제 후 링크 다시 찾기"})Assert.Equal(refusal,Click(m,button));
            Assert.Equal(refusal+Localization.Translate("\n해제가 처리됐을 수 있습니다. ‘해제 후 링크 다시 찾기’를 눌러주세요."),Click(m,"이 PC 인증 해제"));}
    }
    [Fact] public void AnswersWithoutAServerOrALink(){
        using(ManagerForm m=Open("ko")){string cannot="인증 서버에 연결할 수 없습니다. 인터넷 연결을 확인하세요. 인증 없이 탐지나 편집을 실행하지 않습니다.";
            Assert.Equal(cannot,Click(m,"자동 인증 / 상태 확인"));Assert.Equal(cannot,Click(m,"구매 페이지 / Buy"));Assert.Equal("고객 전용 구매/이전 링크를 입력하세요.",Click(m,"정식 구매 연결 / Activate Purchase"));}
    }
    [Fact] public void CopiesTheTransferLink(){
        using(ManagerForm m=Open("ko")){Support.Field<TextBox>(m,"transfer").Text="https://example.invalid/transfer/42";Click(m,"이전용 링크 복사");Assert.Equal("https://example.invalid/transfer/42",Clipboard.GetText());}
    }
    [Fact] public void ClosingIsRefusedDuringACall(){
        string hanging;ManagerForm m=Open("ko");
        using(Support.Hang(out hanging)){Environment.SetEnvironmentVariable("DALVOLOR_SERVER",hanging);
            try{Support.Do(()=>Support.Find<Button>(m,"자동 인증 / 상태 확인").PerformClick(),()=>Support.Field<bool>(m,"busy"));m.Close();Assert.False(m.IsDisposed);Assert.Equal("서버 확인이 끝난 뒤 창을 닫아주세요.",Status(m));}
            finally{Environment.SetEnvironmentVariable("DALVOLOR_SERVER",null);}}
        Support.Do(()=>{},()=>!Support.Field<bool>(m,"busy"));m.Close();Assert.True(m.IsDisposed);
    }
    /// <summary>
    /// A ZIP without bin/ffmpeg.exe or with the wrong one installs nothing and says why, the download
    /// stops on 다운로드 취소, and an ffmpeg.exe already there is kept.
    /// </summary>
    [Fact] public void InstallsFFmpegOnlyWhenItChecksOut(){
        string target=Path.Combine(Online.Folder,"ffmpeg.exe"),url=FFmpegSetup.Url,hanging,tail="\n폴더 쓰기 권한과 인터넷 연결을 확인하세요. 인증은 변경되지 않았습니다.";
        using(ManagerForm m=Open("ko"))try{
            FFmpegSetup.Url=Support.Zip("ffmpeg-9.0.2-full_build/ffmpeg.exe","misplaced");Assert.Equal("설치 실패: FFmpeg 압축 파일 구성이 다릅니다."+tail,Click(m,"FFmpeg 설치 / Install"));
            FFmpegSetup.Url=Support.Zip("ffmpeg-9.0.2-full_build/bin/ffmpeg.exe","not ffmpeg");Assert.Equal("설치 실패: FFmpeg 실행 파일 검증에 실패했습니다."+tail,Click(m,"FFmpeg 설치 / Install"));Assert.False(File.Exists(target));
            using(Support.Hang(out hanging)){FFmpegSetup.Url=hanging+"ffmpeg.zip";Support.Do(()=>Support.Find<Button>(m,"FFmpeg 설치 / Install").PerformClick(),()=>Support.Field<bool>(m,"busy"),DialogResult.Yes);
                Assert.Equal("다운로드를 취소했습니다. 다시 설치 버튼을 누르면 됩니다.",Click(m,"다운로드 취소"));}
            File.WriteAllText(target,"an older ffmpeg");Assert.Equal("ffmpeg.exe가 이미 있습니다. 기존 파일을 그대로 사용합니다.",Click(m,"FFmpeg 설치 / Install"));Assert.Equal("an older ffmpeg",File.ReadAllText(target));}
        finally{FFmpegSetup.Url=url;File.Delete(target);}
    }
}
