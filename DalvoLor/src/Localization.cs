/*
 * Starts the licence manager window and supplies its two-language text. Korean strings in the code
 * serve as lookup keys into a fixed Korean-to-English table, and one shared flag, Korean, picks
 * which side callers get back. That flag is read from a small text file when the Localization
 * class is first used, and is changed only by a successful Save. The selector added to a form
 * saves the new choice first, then rewrites every label-like control in place by matching its
 * current text against either side of the table, and finally calls back so the form can rebuild
 * any text it composes itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.Windows.Forms;

/// <summary>
/// Declared outside the DalvoLor namespace; its only job is to start the message loop with
/// ManagerForm as the main window.
/// </summary>
static class ManagerProgram {
    /// <summary>
    /// Windows Forms needs the UI thread in a single-threaded COM apartment; without STAThread,
    /// features such as the clipboard and common dialogs fail.
    /// </summary>
    [STAThread] static void Main() {
        // Must run before any control is created, or those controls keep the unthemed look.
        Application.EnableVisualStyles();
        // Must be called before the first window is created; Windows Forms throws
        // InvalidOperationException if it runs later.
        Application.SetCompatibleTextRenderingDefault(false);
        // Blocks until the form closes, so Main returns, and the process ends, only when the
        // manager window is closed.
        Application.Run(new ManagerForm());
    }
}

namespace DalvoLor {
/// <summary>
/// Holds all language state as static members, so every open form reads the same Korean flag and
/// the same table.
/// </summary>
static class Localization {
    /// <summary>
    /// Keys must match the Korean text passed by callers character for character, including leading
    /// newlines and spaces, because lookups are exact. Fragments such as "트랙 " or ") | 시작 " are
    /// translated separately and joined by the caller. Some English values appear under more than
    /// one key; for example, "Install FFmpeg" is the value for both "FFmpeg 설치 / Install" and
    /// "FFmpeg 설치".
    /// </summary>
    internal static readonly Dictionary<string,string> English = new Dictionary<string,string>() {
        {"DalvoLor Silence Cut Pro · 체험 / 정식 인증 · 1.3.1","DalvoLor Silence Cut Pro · Activation · 1.3.1"},
        {"첫 실행 PC가 자동 등록됩니다. 키나 비밀번호 입력은 없습니다.\n인터넷 연결이 필요합니다.","Your PC is registered automatically. No key or password is needed.\nAn internet connection is required."},
        {"자동 인증 / 상태 확인","Activate / Check Status"},
        {"이 PC 인증 해제","Deactivate This PC"},
        {"인증을 확인하려면 위 버튼을 누르세요.","Click Activate / Check Status to check your license."},
        {"PC 이전용 다운로드 주소","Download Link for PC Transfer"},
        {"이전용 링크 복사","Copy Transfer Link"},
        {"해제 후 링크 다시 찾기","Recover Transfer Link"},
        {"이 PC의 사용을 해제할까요? 기존 ZIP은 무효가 됩니다.\n해제 후 표시되는 새 다운로드 링크를 새 PC에서 사용하세요.","Deactivate this PC? Your previous ZIP will no longer be valid.\nUse the new download link shown after deactivation on your new PC."},
        {"PC 인증 해제","Deactivate PC"},
        {"FFmpeg 설치 / Install","Install FFmpeg"},
        {"다운로드 취소","Cancel Download"},
        {"처음 한 번만 설치합니다. 기존 ffmpeg.exe는 변경하지 않습니다.","Install once. An existing ffmpeg.exe will be kept."},
        {"24시간 체험 시작 / Start Trial","Start 24-Hour Trial"},
        {"구매 페이지 / Buy","Buy"},
        {"정식 버전 인증 완료 / Licensed","Licensed"},
        {"정식 구매 연결 / Activate Purchase","Activate Purchase"},
        {"결제 확인 페이지의 고객 전용 구매 링크를 아래에 붙여넣으세요.","Paste your personal purchase link from the payment confirmation page below."},
        {"체험은 PC당 1회, 시작부터 24시간입니다. 구매 후 재설치 없이 전환됩니다.","One 24-hour trial per PC. Upgrade after purchase without reinstalling."},
        {"구매 정보가 있습니다. 자동 인증을 사용하세요.","Purchase information is available. Click Activate / Check Status."},
        {"지금부터 24시간 무료 체험을 시작할까요?\n프로그램을 닫아도 시간이 흐릅니다. PC당 한 번만 가능합니다.","Start your 24-hour trial now?\nTime continues while the program is closed. One trial per PC."},
        {"24시간 무료 체험을 시작하거나 구매 링크로 정식 인증하세요.\n이미 체험 중이면 자동 인증 / 상태 확인을 누르세요.",
            "Start a 24-hour trial or activate with your purchase link.\nAlready on trial? Click Activate / Check Status."},
        {"서버 확인이 끝난 뒤 창을 닫아주세요.","Please wait for the current operation to finish before closing."},
        {"ffmpeg.exe가 이미 있습니다. 기존 파일을 그대로 사용합니다.","ffmpeg.exe is already installed. The existing file will be used."},
        {"FFmpeg 9.0.2 (GPL v3)를 Gyan의 공식 GitHub 배포처에서 직접 받습니다.\n약 115MB 다운로드와 설치 공간이 필요합니다. 설치할까요?\n배포처: github.com/GyanD/codexffmpeg",
            "Download FFmpeg 9.0.2 (GPL v3) directly from Gyan's GitHub release.\nAbout 115 MB plus installation space is required. Install now?\nProvider: github.com/GyanD/codexffmpeg"},
        {"FFmpeg 설치","Install FFmpeg"},
        {"다운로드 준비 중…","Preparing download..."},
        {"FFmpeg 설치 완료. VEGAS에서 무음컷를 실행할 수 있습니다.","FFmpeg is installed. You can run Silence Cut Pro in VEGAS."},
        {"다운로드를 취소했습니다. 다시 설치 버튼을 누르면 됩니다.","Download canceled. Click Install FFmpeg to try again."},
        {"설치 실패: ","Installation failed: "},
        {"\n폴더 쓰기 권한과 인터넷 연결을 확인하세요. 인증은 변경되지 않았습니다.","\nCheck folder permissions and internet access. Your activation was not changed."},
        {"서버에 확인 중입니다…","Checking with the server..."},
        {"인증을 확인하려면 자동 인증 버튼을 누르세요.\n이전에 해제했다면 ‘해제 후 링크 다시 찾기’를 누르세요.",
            "Click Activate / Check Status to check your license.\nIf you deactivated, click Recover Transfer Link."},
        {"\n해제가 처리됐을 수 있습니다. ‘해제 후 링크 다시 찾기’를 눌러주세요.","\nDeactivation may have completed. Click Recover Transfer Link."},
        {"이전용 링크를 확인했습니다. 아래 링크를 복사해 새 PC에서 다운로드하세요.\n이 창을 다시 열어도 서버에서 링크를 찾아 표시합니다.",
            "Transfer link recovered. Copy it below and download on your new PC.\nYou can reopen this window to recover the link from the server."},
        {" 링크를 직접 복사해 보관하세요."," Copy and save the link yourself."},
        {"무료 체험 인증 완료 / Trial active\n남은 시간: ","Trial active\nTime remaining: "},
        {"분. VEGAS에서 DLL을 실행하세요."," minutes. Run the DLL in VEGAS."},
        {"정식 인증이 확인되었습니다. VEGAS에서 온라인 DLL을 실행하세요.","Your full license is active. Run the online DLL in VEGAS."},
        {"DalvoLor_멀티캠싱크 2.1.1","DalvoLor MultiCam Sync 2.1.1"},
        {"카메라들의 오디오를 각각 하나씩, 2개 이상 선택하세요. 영상이 함께 선택돼도 괜찮습니다.","Select at least two audio events, one per camera. Video events may also be selected."},
        {"지원 범위 밖의 프로젝트 프레임레이트입니다.","The project frame rate is outside the supported range."},
        {"영상과 해당 내장 오디오를 G로 그룹으로 묶으세요.","Press G to group each video with its camera audio."},
        {"기준과 같은 그룹입니다. 카메라별로 그룹을 나누세요.","This event shares the reference group. Use a separate group for each camera."},
        {"그룹에 잠긴 이벤트가 있습니다.","The group contains a locked event."},
        {"다른 카메라와 그룹이 겹칩니다.","This group overlaps another camera group."},
        {"각 카메라는 영상 1개 + 내장 오디오 1개의 그룹이어야 합니다.","Each camera group must contain one video and one camera audio event."},
        {"영상의 활성 테이크가 없습니다.","The video has no active take."},
        {"영상 서브클립/역재생은 지원하지 않습니다.","Video subclips and reverse playback are not supported."},
        {"영상 속도 엔벌로프를 제거하세요.","Remove the video velocity envelope."},
        {"영상의 반복/루프 범위는 지원하지 않습니다.","Looped video ranges are not supported."},
        {"영상과 내장 오디오는 같은 원본 파일이어야 합니다.","The video and camera audio must use the same source file."},
        {"영상 재생속도는 1.0이어야 합니다.","Video playback rate must be 1.0."},
        {"영상과 오디오의 내부 싱크가 이미 어긋나 있습니다. 먼저 복구하세요.","The video and camera audio are already out of sync. Restore their alignment first."},
        {"\n어떤 카메라도 이동하지 않았습니다.","\nNo cameras were moved."},
        {"\n반올림 후 예상 오차가 1프레임을 넘습니다. 전체 이동을 중단합니다.","\nThe expected error after rounding exceeds one frame. All moves were canceled."},
        {"\n이동하면 0초 이전으로 갑니다. 모든 캠을 함께 오른쪽으로 옮긴 뒤 다시 실행하세요. 전체 이동을 중단합니다.","\nThe move would go before time zero. Move all cameras right together and retry. All moves were canceled."},
        {"이동 후 같은 트랙의 이벤트가 겹칩니다. 카메라별로 별도 트랙에 놓으세요. 전체 이동을 중단합니다.","Events would overlap on the same track. Use separate tracks for each camera. All moves were canceled."},
        {"이벤트 위치 적용 검증 실패","Event position verification failed."},
        {"적용 실패: ","Could not apply sync: "},
        {"\n원래 위치로 복구했습니다.","\nOriginal positions were restored."},
        {"\n복구 실패. 즉시 Undo 또는 저장된 사본을 다시 여세요.","\nRestore failed. Undo immediately or reopen a saved copy."},
        {"활성 오디오 테이크가 없습니다.","There is no active audio take."},
        {"서브클립/역재생 오디오는 지원하지 않습니다. 원본 이벤트를 사용하세요.","Audio subclips and reverse playback are not supported. Use original events."},
        {"원본 파일을 찾을 수 없습니다: ","Source file not found: "},
        {"오디오 재생속도 1.0만 지원합니다.","Only audio playback rate 1.0 is supported."},
        {"오디오 스트림이 여러 개인 파일은 MVP에서 지원하지 않습니다. 분석할 스트림 하나로 준비하세요.","Files with multiple audio streams are not supported. Prepare a file with one audio stream."},
        {"활성 테이크가 오디오가 아닙니다.","The active take is not audio."},
        {"오디오 이벤트는 20초 이상, 테이크 오프셋은 0 이상이어야 합니다.","Audio events must be at least 20 seconds long, with a non-negative take offset."},
        {"원본 끝을 넘는 반복/루프 이벤트는 지원하지 않습니다.","Looped events extending beyond the source are not supported."},
        {"DalvoLor 멀티캠싱크 2.1.1 — ","DalvoLor MultiCam Sync 2.1.1 — "},
        {"개 선택"," selected"},
        {"어느 카메라에 맞출까요? 아래에서 소리 기준을 하나 고르세요.\n고른 기준은 그대로 두고, 나머지 카메라를 모두 맞춥니다. 외장 마이크가 있는 캠을 권장합니다.",
            "Choose the reference audio below. It stays in place while the other cameras move.\nA camera recorded with an external microphone is recommended as the reference."},
        {"트랙 ","Track "},{") | 시작 ",") | Start "},{"테이크 없음","No take"},{"역할","Role"},{"선택한 오디오","Selected Audio"},{"분석 채널","Channel"},{"이동할 캠","Moving camera"},{"★ 기준 (고정)","Reference (fixed)"},
        {"채널은 보통 1 그대로 사용하세요. 소리가 오른쪽에만 녹음된 캠은 2로 바꾸세요.",
            "Normally use channel 1. Choose 2 if sound was recorded only on the right channel."},
        {"처음 비교할 길이 (초)","Analysis length (sec)"},
        {"시작 차이 탐색 범위 (±초)","Search range (+/- sec)"},
        {"싱크 맞추기","Sync Cameras"},
        {"맨 위에서 고정할 기준 오디오를 선택하세요.","Select the reference audio at the top first."},
        {"취소","Cancel"},
        {"\n전체 적용을 중단했습니다. 어떤 카메라도 이동하지 않았습니다.","\nThe operation was canceled. No cameras were moved."},
        {"DalvoLor 싱크 분석","DalvoLor Sync Analysis"},
        {"분석 준비 중…","Preparing analysis..."},
        {"취소 중…","Canceling..."},
        {"FFmpeg가 없습니다: ","FFmpeg not found: "},
        {"기준 오디오 추출 중…","Extracting reference audio..."},
        {"현재 캠 오디오 추출 중…","Extracting camera audio..."},
        {"파형 상호상관 계산 중…","Comparing audio waveforms..."},
        {"상관도가 낮거나 후보가 모호합니다. 이동하지 않았습니다.\n공통 발화/클랩이 있는 구간, 원본 채널, 탐색 범위를 확인하세요.\n상관도=",
            "Low or ambiguous correlation. No events were moved.\nCheck shared speech/claps, source channels, and search range.\nCorrelation="},
        {", 다른 후보=",", alternative="},
        {"탐색 범위 경계에서 검출됐습니다. 시간차 탐색 범위를 늘리세요.","The match is at the search boundary. Increase the search range."},
        {"공통 녹화 구간이 부족합니다. 20초 이상의 공통 소리가 필요합니다.","Not enough shared recording. At least 20 seconds of common audio is required."},
        {"전체 공통 구간의 ","Checking the "},{"앞","beginning"},{"중간","middle"},{"뒤","end"},{" 싱크 검증 중…"," of the shared recording..."},
        {"앞/중간/뒤 검증 중 공통 소리를 확신할 수 없습니다. 무음·반복음·잡음 구간을 제외하고 다시 실행하세요.",
            "Could not verify shared audio at the beginning/middle/end. Exclude silence, repetitive sound, or noise and retry."},
        {"검증 시간차가 초기 결과와 다릅니다. 드리프트 또는 잘못된 대응 구간일 수 있습니다.",
            "The verified offset differs from the initial result. There may be drift or an incorrect match."},
        {"녹화 앞·중간·뒤 시간차가 1프레임 이상 달라집니다. 단순 이동으로 해결하기 어려운 드리프트입니다. 이동하지 않았습니다.",
            "Offsets vary by more than one frame across the recording. This drift cannot be fixed by a simple move. No events were moved."},
        {"분석 구간이 이벤트 범위를 벗어났습니다.","The analysis range is outside the event."},
        {"FFmpeg 추출 제한시간(5분)을 넘었습니다.","FFmpeg extraction exceeded the five-minute time limit."},
        {"FFmpeg 추출 실패. 채널/코덱/파일 경로를 확인하세요.\n","FFmpeg extraction failed. Check the channel, codec, and file path.\n"},
        {"원본에서 충분한 오디오를 읽지 못했습니다. 원본 끝/루프/손상을 확인하세요.",
            "Not enough audio could be read. Check the source end, looping, or file corruption."},
        {"분석 채널이 무음이거나 신호가 너무 작습니다. 다른 원본 채널을 선택하세요.",
            "The analysis channel is silent or too quiet. Choose another source channel."},
        {"상호상관을 계산할 공통 길이가 부족합니다.","Not enough common audio to calculate correlation."},
        {"경로에 허용되지 않는 따옴표가 있습니다.","The path contains an unsupported quotation mark."},
        {"구매 정보 파일이 없습니다. 고객 전용 ZIP을 다시 받아 전체 파일을 같은 폴더에 풀어주세요.",
            "Purchase information is missing. Download your personal ZIP again and extract all files to the same folder."},
        {"구매 정보 파일이 올바르지 않습니다.","The purchase information file is invalid."},
        {"다른 제품의 구매 파일입니다.","This purchase file belongs to a different product."},
        {"PC 정보를 확인하지 못했습니다.","Could not identify this PC."},
        {"다른 인증 작업이 진행 중입니다. 잠시 후 다시 실행하세요.","Another activation operation is running. Please try again shortly."},
        {"PC 인증 정보를 읽을 수 없습니다. 기존 설치와 Windows 계정에서 다시 시도하세요.",
            "PC activation data could not be read. Retry from the original installation and Windows account."},
        {"고객 전용 구매/이전 링크를 입력하세요.","Enter your personal purchase or transfer link."},
        {"구매 정보가 올바르지 않습니다.","Purchase information is invalid."},
        {"인증 서버 응답이 올바르지 않습니다.","The activation server returned an invalid response."},
        {"인증 서버 서명 검증에 실패했습니다.","The activation server signature could not be verified."},
        {"인증 응답이 만료되었거나 요청과 다릅니다. PC 시각도 확인하세요.",
            "The activation response expired or does not match the request. Also check your PC clock."},
        {"안전한 인증 서버 주소가 아닙니다.","The activation server address is not secure."},
        {"인증에 실패했습니다.","Activation failed."},
        {"인증 서버에 연결할 수 없습니다. 인터넷 연결을 확인하세요. 인증 없이 탐지나 편집을 실행하지 않습니다.",
            "Cannot connect to the activation server. Check your internet connection. Analysis and editing do not run without activation."},
        {"인증 서버 응답이 너무 큽니다.","The activation server response is too large."},
        {"다운로드 파일 검증에 실패했습니다. 설치하지 않았습니다. 다시 시도하세요.","Download verification failed. Nothing was installed. Please try again."},
        {"파일 확인 및 설치 중…","Verifying and installing files..."},
        {"FFmpeg 압축 파일 구성이 다릅니다.","The FFmpeg archive has unexpected contents."},
        {"파일 크기가 예상과 다릅니다.","The file size does not match the expected size."},
        {"FFmpeg 실행 파일 검증에 실패했습니다.","FFmpeg executable verification failed."},
        {"허용되지 않은 다운로드 주소입니다.","This download address is not allowed."},
        {"다운로드 응답이 올바르지 않습니다.","The download response is invalid."},
        {"다운로드 시간이 초과되었습니다.","The download timed out."},
        {"다운로드 파일이 너무 큽니다.","The download is too large."},
        {"FFmpeg 다운로드 중… ","Downloading FFmpeg... "},
        {"다운로드 주소 이동이 너무 많습니다.","Too many download redirects."},
        {"FFmpeg가 없습니다. 같은 폴더의 DalvoLor_PC관리.exe에서 'FFmpeg 설치 / Install' 버튼을 눌러주세요.",
            "FFmpeg is missing. Open DalvoLor_PC관리.exe in the same folder and click Install FFmpeg."},
        {"PC관리에서 24시간 무료 체험 시작을 눌러주세요.","Open the activation manager and click Start 24-Hour Trial."},
        {"24시간 무료 체험이 끝났습니다. 구매 후 정식 인증으로 전환하세요. / Trial expired.","Your 24-hour trial has expired. Purchase and activate a full license to continue."},
        {"잘못된 요청입니다.","Invalid request."},
        {"다운로드 권한이 없거나 교체된 링크입니다.","This download link is invalid or has been replaced."},
        {"사용권이 없거나 취소되었습니다.","The license is unavailable or has been canceled."},
        {"이 구매 파일은 만료되었습니다. 최신 다운로드를 사용하세요.","This purchase file has expired. Use your latest download."},
        {"다른 PC에 등록되어 있습니다. 기존 PC에서 인증을 해제하세요.","Registered to another PC. Deactivate it on the previous PC first."},
        {"이 PC의 인증이 해제되었거나 등록되지 않았습니다.","This PC is not registered or has been deactivated."},
        {"이 PC에서 복구할 이전 링크가 없습니다. 이미 재인증했다면 최신 파일을 사용하세요.",
            "No transfer link can be recovered on this PC. If you reactivated, use the latest files."},
        {"요청이 너무 많습니다. 잠시 후 다시 시도하세요.","Too many requests. Please try again shortly."},
        {"체험판을 준비 중입니다.","The trial is not available yet."},
        {"다른 제품의 구매 링크입니다.","This purchase link belongs to a different product."},
        {"서버 처리 중 오류가 발생했습니다.","A server error occurred. Please try again later."}
    };
    /// <summary>
    /// Recomputed on every access, so it always follows the current Online.DataDir rather than a
    /// value captured at start-up.
    /// </summary>
    internal static string FilePath { get { return Path.Combine(Online.DataDir, "language.txt"); } }
    /// <summary>
    /// Only the exact trimmed text "ko" selects Korean. "en", any other content, a missing file or
    /// any read error all give false, so a first run with no saved choice starts in English.
    /// </summary>
    static bool Load() { try { string v=File.ReadAllText(FilePath).Trim(); if(v=="ko") return true; if(v=="en") return false; } catch {} return false; }
    /// <summary>
    /// Set by a static field initializer, so the file is read once, before the first use of
    /// Localization, and not again unless Reload or Save runs.
    /// </summary>
    internal static bool Korean = Load();
    /// <summary>
    /// Re-reads the saved choice but does not touch any open form; callers that need visible text
    /// to change must also call Refresh.
    /// </summary>
    internal static void Reload(){ Korean=Load(); }
    /// <summary>
    /// Korean mode returns the key unchanged, since keys are already Korean. English mode returns
    /// the mapped value, or falls back to the key when no entry exists. For example, "취소" gives
    /// "Cancel" in English and "취소" in Korean, while an unlisted string comes back as itself in
    /// both modes.
    /// </summary>
    internal static string Translate(string key) { string en; return Korean||!English.TryGetValue(key,out en)?key:en; }
    /// <summary>
    /// Handles three cases: empty or null text becomes the generic "인증에 실패했습니다." message; a value
    /// that is a table key is shown as the key or its English value; anything else is shown raw
    /// after a language-specific prefix. For example, "abc" in English mode gives "Server request
    /// failed. Details: abc".
    /// </summary>
    internal static string ServerError(string value) { if(string.IsNullOrEmpty(value)) return Translate("인증에 실패했습니다."); string en; if(English.TryGetValue(value,out en)) return Korean?value:en; return Korean?"서버 요청 실패: "+value:"Server request failed. Details: "+value; }
    /// <summary>
    /// Writes the choice to disk and updates Korean only after the file is in place. If any step
    /// throws, the exception reaches the caller and Korean keeps its old value.
    /// </summary>
    internal static void Save(bool korean) {
        // The GUID in "N" format (32 hex digits) gives each call its own temp file beside the
        // target. Keeping it in the same folder lets Replace and Move stay on one volume.
        Directory.CreateDirectory(Online.DataDir); string tmp=FilePath+"."+Guid.NewGuid().ToString("N")+".tmp";
        // File.Replace swaps an existing file in one step, and passing null keeps no backup. Move
        // is needed when no file exists yet, because Replace requires the destination to exist.
        try { File.WriteAllText(tmp,korean?"ko":"en"); if(File.Exists(FilePath)) File.Replace(tmp,FilePath,null); else File.Move(tmp,FilePath); Korean=korean; }
        finally { if(File.Exists(tmp)) File.Delete(tmp); }
    }
    /// <summary>
    /// Matches the text against either side of each pair, so a control can be switched whatever
    /// language it currently shows. It returns the side chosen by Korean, so Korean must already
    /// hold the new choice. Text matching no pair is left as it is. When an English text is the
    /// value of several keys, the first pair found in enumeration order decides which Korean text
    /// comes back. Each call scans the whole table.
    /// </summary>
    internal static string SwitchText(string text){ foreach(KeyValuePair<string,string> p in English) if(text==p.Key||text==p.Value) return Korean?p.Key:p.Value; return text; }
    /// <summary>
    /// TextBox and ComboBox texts are skipped so user input and the current selection are not
    /// overwritten, but their children are still visited. ComboBox item lists are never changed
    /// here.
    /// </summary>
    internal static void Refresh(Control c){ if(!(c is TextBox) && !(c is ComboBox)) c.Text=SwitchText(c.Text); foreach(Control child in c.Controls) Refresh(child); }
    /// <summary>
    /// Inserts a language row at the top of the form and returns the combo box. Call it after the
    /// form's other controls are added, because only controls already present are moved down.
    /// </summary>
    internal static ComboBox Selector(Form form,Action changed){
        // Shifts every existing control down 44 pixels and grows the form by the same amount,
        // which frees a strip for the label and combo placed at Top 13 and 10.
        foreach(Control c in form.Controls) c.Top+=44; form.Height+=44;
        // The label is bilingual and not a table key, so Refresh leaves it as it is in both modes.
        Label lbl=new Label(){Text="언어 / Language",Left=20,Top=13,Width=140,Height=24};
        // DropDownList stops free typing, so SelectedIndex is always 0 or 1 once it has been set.
        ComboBox box=new ComboBox(){Left=165,Top=10,Width=155,DropDownStyle=ComboBoxStyle.DropDownList};
        // Index 0 means Korean and index 1 means English, matching the test in the handler.
        // Setting SelectedIndex here, before the handler is attached, raises no save.
        box.Items.AddRange(new object[]{"한국어","English"}); box.SelectedIndex=Korean?0:1; bool updating=false;
        // Save runs first so Korean is already updated when Refresh switches texts; the caller's
        // changed callback then rebuilds text it composes itself. On any exception, the box is
        // reset to the side that Korean now holds. The updating flag blocks the event that reset
        // raises, which would otherwise call Save again. The error message uses the current
        // language.
        box.SelectedIndexChanged+=delegate{ if(updating) return; try {Save(box.SelectedIndex==0);Refresh(form);changed();} catch(Exception ex){updating=true;box.SelectedIndex=Korean?0:1;updating=false;MessageBox.Show(form,Korean?"언어 설정을 저장하지 못했습니다.\n"+ex.Message:"Could not save language preference.\n"+ex.Message);}};
        // Added after the shift loop, so the new label and box keep their top positions.
        form.Controls.Add(lbl); form.Controls.Add(box); return box;
    }
}

} // namespace DalvoLor
