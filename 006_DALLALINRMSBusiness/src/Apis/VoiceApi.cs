/*
 * Asks the server to generate speech for a text, either through the normal endpoint or the VIP
 * endpoint, and returns the server's string result.
 */
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    public class VoiceApi : BaseApi
    {
        public async Task<string> CreateNormalTTs(string text)
        {
            return await PostData<string>("TTS.CreateTTs", text);
        }

        public async Task<string> CreateVipTTs(string text)
        {
            return await PostData<string>("TTS.CreateVipTTs", text);
        }
    }
}
