/*
 * Translates the add-in's interface text between Korean and English using one table whose keys are
 * the Korean texts. Korean text is the canonical form. Get turns a Korean string into English when
 * the English flag is set, and Korean turns an English string back into its Korean key. Get also
 * handles composed messages that begin with a Korean prefix ending in " · ", translating the
 * prefix and then the rest recursively. Strings absent from the table pass through unchanged in
 * both directions.
 */
using System.Collections.Generic;

public static class UiStrings {
    /// <summary>
    /// Reverse lookup by a linear scan of every entry, comparing English values with ordinal
    /// equality, so "Cancel" yields "취소". The English values in the table are all distinct, so at
    /// most one key can match. Text with no matching value, such as a file path, is returned
    /// unchanged.
    /// </summary>
    public static string Korean(string text) {
        foreach(KeyValuePair<string,string> item in English)
            if(item.Value==text) return item.Key;
        return text;
    }
    /// <summary>
    /// Translates Korean text to English when en is true. With en false the Korean text is already
    /// the display text, so it is returned at once without touching the table.
    /// </summary>
    public static string Get(string text,bool en) {
        if(!en) return text;
        string translation;
        // The exact match is tried first, so a full entry that itself contains " · ", like "탐지 결과
        // 0개 · 기존 Region을 유지했습니다.", is taken whole rather than split at the separator.
        if(English.TryGetValue(text,out translation)) return translation;
        // Prefix composition: for "작업 중단 · 다운로드 시간이 초과되었습니다." the key "작업 중단 · " matches, giving
        // "Stopped · " plus Get of the remainder, "Download timed out.". Each prefix key is
        // non-empty, so the remainder is always shorter than the input and the recursion ends. An
        // unknown remainder, such as the source name after "분석 대상 · ", comes back as is.
        foreach(KeyValuePair<string,string> item in English)
            if(item.Key.EndsWith(" · ") && text.StartsWith(item.Key))
                return item.Value+Get(text.Substring(item.Key.Length),en);
        // With no exact or prefix match, the Korean text is shown untranslated.
        return text;
    }
    /// <summary>
    /// Lookup is exact, so keys must equal the Korean strings character for character, including
    /// trailing spaces and leading or trailing line breaks. Some entries are fragments that callers
    /// join. Format strings such as "침묵 {0}개  /  총 {1:0.00}초" only match before string.Format fills
    /// in their placeholders. The English values keep the same placeholders, spaces and breaks, so
    /// composed text stays aligned.
    /// </summary>
    public static readonly Dictionary<string,string> English=new Dictionary<string,string>{
        {"FFmpeg 다운로드 / 설치","Download / Install FFmpeg"},
        {"FFmpeg 다운로드 준비 중…","Preparing FFmpeg download…"},
        {"FFmpeg 설치 완료. 침묵 탐지를 시작할 수 있습니다.","FFmpeg installed. You can now analyze silence."},
        {"FFmpeg 설치를 취소했습니다.","FFmpeg installation cancelled."},
        {"기존 FFmpeg 파일 검증에 실패했습니다. 찾기 버튼으로 사용할 파일을 선택하세요.","Existing FFmpeg failed verification. Use Browse to select your FFmpeg file."},
        {"다운로드 파일 검증에 실패했습니다. 설치하지 않았습니다. 다시 시도하세요.","Download verification failed. Nothing was installed. Please try again."},
        {"ffmpeg.exe가 이미 있습니다. 기존 파일을 그대로 사용합니다.","ffmpeg.exe already exists. Your existing file was preserved."},
        {"파일 확인 및 설치 중…","Verifying and installing…"},
        {"FFmpeg 압축 파일 구성이 다릅니다.","Unexpected FFmpeg archive contents."},
        {"파일 크기가 예상과 다릅니다.","Unexpected file size."},
        {"FFmpeg 실행 파일 검증에 실패했습니다.","FFmpeg executable verification failed."},
        {"허용되지 않은 다운로드 주소입니다.","Download address is not allowed."},
        {"다운로드 응답이 올바르지 않습니다.","Invalid download response."},
        {"다운로드 시간이 초과되었습니다.","Download timed out."},
        {"다운로드 파일이 너무 큽니다.","Download is too large."},
        {"FFmpeg 다운로드 중… ","Downloading FFmpeg… "},
        {"다운로드 주소 이동이 너무 많습니다.","Too many download redirects."},
        {"기본값 복원","Reset defaults"},
        {"분석 중 타임라인이 변경되었습니다. 결과를 적용하지 않았습니다. 다시 탐지해주세요.","The timeline changed during analysis. Results were not applied. Please analyze again."},
        {"침묵은 찾았지만 앞뒤 보호 시간을 적용하면 남는 구간이 없습니다. 보호 시간을 줄이거나 더 긴 침묵을 사용하세요.","Silence was detected, but no region remains after speech padding. Reduce padding or use longer silent passages."},
        {"현재 기준에 맞는 침묵이 없습니다. -40 dB보다 -30 dB가 더 많은 소리를 침묵으로 봅니다. 최소 침묵 시간을 줄여보세요. 원본 오디오를 분석하므로 VEGAS 볼륨과 FX는 반영되지 않습니다.","No silence meets the current settings. -30 dB includes more audio as silence than -40 dB. Try a shorter minimum duration. Analysis uses the source audio, without VEGAS volume changes or FX."},
        {"탐지 결과 0개 · 기존 Region을 유지했습니다.","No regions found · Existing regions were preserved."},
        {"탐지 결과 안내","Analysis results"},
        {"DalvoLor Silence Cut Pro · v0.7","DalvoLor Silence Cut Pro · v0.7"},
        {"01   탐지 설정","01   Detection settings"},
        {"02   침묵 구간 확인","02   Review silent regions"},
        {"침묵 기준 (dB)","Silence threshold (dB)"},
        {"최소 침묵 시간 (초)","Minimum duration (sec)"},
        {"말 앞뒤 보호 시간 (초)","Speech padding (sec)"},
        {"말의 시작과 끝을 보호합니다.\n보호 시간의 2배 이하인 침묵은 제외합니다.","Protect the start and end of speech.\nSilence ≤ twice the padding is skipped."},
        {"침묵 탐지 시작","Analyze silence"},
        {"구간","Region"},
        {"시작 (초)","Start (sec)"},
        {"끝 (초)","End (sec)"},
        {"길이 (초)","Length (sec)"},
        {"감지된 침묵 0개","No silent regions detected"},
        {"더블클릭하여 해당 위치로 이동","Double-click to move the timeline cursor"},
        {"전체 체크 / 해제","Select / clear all"},
        {"체크 구간 삭제","Delete checked"},
        {"전체 삭제","Delete all"},
        {"전체 삭제 + 당기기","Ripple delete all"},
        {"빈 공간 유지","Keep gaps"},
        {"모든 트랙을 함께 이동","Move events on all tracks"},
        {"찾기","Browse"},
        {"오디오 클립 하나를 선택한 후 실행하세요.","Select one audio event before running this tool."},
        {"준비됨 · 탐지는 Region만 생성하며, 편집은 확인 후 실행합니다.","Ready · Analysis creates regions only. Editing requires confirmation."},
        {"탐지 취소","Cancel analysis"},
        {"분석 대상 · ","Source · "},
        {"탐지를 취소한 뒤 창을 닫아주세요.","Cancel analysis before closing this window."},
        {"설정 조절","Adjust setting"},
        {"저장된 설정을 읽지 못했습니다. 값을 확인하세요.","Could not load saved settings. Please check the values."},
        {"작업 중단 · ","Stopped · "},
        {"침묵 {0}개  /  총 {1:0.00}초","{0} silent regions  /  {1:0.00} sec total"},
        {"탐지할 오디오 이벤트를 정확히 하나만 선택해주세요.","Select exactly one audio event to analyze."},
        {"원본 오디오 파일을 찾을 수 없습니다.","The source audio file could not be found."},
        {"속도가 변경된 이벤트는 지원하지 않습니다. 원래 속도의 오디오를 선택해주세요.","Events with modified playback speed are not supported. Select an event at its original speed."},
        {"원본 범위를 벗어나거나 반복 재생되는 이벤트는 지원하지 않습니다.","Events extending beyond the source or looping are not supported."},
        {"여러 오디오 스트림이 있는 파일입니다. 사용할 오디오를 단일 WAV 파일로 준비해주세요.","This file contains multiple audio streams. Prepare the required audio as a single-stream WAV file."},
        {"FFmpeg 찾기를 눌러 ffmpeg.exe를 선택해주세요.","Click Browse next to FFmpeg and select ffmpeg.exe."},
        {"기존 침묵 Region을 모두 새 탐지 결과로 교체할까요?","Replace all existing silence regions with the new analysis results?"},
        {"다시 탐지","Analyze again"},
        {"오디오 분석 중… 취소하면 기존 Region을 유지합니다.","Analyzing audio… Canceling will keep existing regions."},
        {"FFmpeg 분석 실패. 원본 미디어와 FFmpeg 파일을 확인하세요.\n","FFmpeg analysis failed. Check the source media and FFmpeg executable.\n"},
        {"탐지를 취소했습니다. 기존 Region을 유지했습니다.","Analysis canceled. Existing regions were preserved."},
        {"DalvoLor 침묵 탐지","DalvoLor silence analysis"},
        {"탐지 완료 · 구간을 확인하고 아래 편집 버튼을 선택하세요.","Analysis complete · Review the regions, then choose an editing action."},
        {"삭제할 구간 왼쪽의 체크박스를 선택해주세요.","Check the boxes beside the regions you want to delete."},
        {"유효하지 않은 구간입니다. 창을 다시 열어주세요.","A region is no longer valid. Close and reopen this window."},
        {"겹친 침묵 Region이 있습니다. 다시 탐지해주세요.","Silence regions overlap. Please analyze again."},
        {"편집 범위에 잠긴 이벤트가 있습니다. 잠금을 해제한 후 실행해주세요.","The edit affects locked events. Unlock them before continuing."},
        {"삭제한 시간만큼 모든 트랙의 뒤쪽 이벤트를 당깁니다.\n일반 마커·Region 및 트랙 자동화는 이동하지 않습니다.","Subsequent events on all tracks will move forward by the deleted duration.\nOther markers, regions, and track automation will not move."},
        {"빈 공간은 유지합니다.","Gaps will be preserved."},
        {"개 구간을 모든 트랙에서 삭제합니다.\n"," region(s) will be deleted across all tracks.\n"},
        {"\n\n복사한 프로젝트에서 먼저 테스트하세요. 실행할까요?","\n\nTest on a copy of your project first. Continue?"},
        {"편집 확인","Confirm edit"},
        {"DalvoLor 침묵 편집","DalvoLor silence editing"},
        {"편집 완료 · 체크 구간 삭제는 Region을 남겨 이후 전체 당기기가 가능합니다.","Editing complete · Delete checked keeps regions for a later ripple delete."},
        {"편집 중 오류가 났다면 창을 닫고 VEGAS에서 실행 취소하세요.","If editing failed, close this window and undo the changes in VEGAS."},
        {"언어 설정을 저장하지 못했습니다. 다음 실행에는 유지되지 않을 수 있습니다.","Could not save the language preference. It may reset on the next launch."},
        {"계속","Continue"},
        {"취소","Cancel"},
        {"확인","OK"}
    };
}
