/*
 * Posts a text and a language value to the text-to-audio endpoint, decodes result.data into
 * TextToAudioBackVO, and passes it to the optional callback.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 文字转音频
    /// </summary>
    public class TextToAudioNetApi : NetApiBase
    {
        private const string TEXT_TO_AUDIO_URL = "common/v1/text/to/audio/translate";

        /// <summary>
        /// 获取音频URL
        /// </summary>
        /// <param name="audioText">音频文本内容</param>
        /// <param name="onComplete">完成后回调</param>
        public void GetAudioUrl(string audioText, string lng, System.Action<TextToAudioBackVO> onComplete = null)
        {
            var req = new QCNetRequest();
            req.api = TEXT_TO_AUDIO_URL;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("audioText", audioText);
            // lng is posted exactly as given. A null onComplete still sends the request, and the
            // result is then discarded.
            req.AddData("lng", lng);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var textToAudioBackVo = TextToAudioBackVO.Deserialize(result.data);
                onComplete?.Invoke(textToAudioBackVo);
            };
            QCNetManager.instance.Add(req);
        }
    }
}
