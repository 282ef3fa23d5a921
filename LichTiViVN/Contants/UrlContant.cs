/*
 * Holds the web API endpoint addresses as constants, each made by appending a relative path to one
 * shared base address, so changing the host means editing BaseUrl alone.
 */
using System.Collections.Generic;

namespace LichTiViVN.Contants
{
    public class UrlContant
    {
        /// <summary>
        /// Ends in a slash because each path below is appended without a leading one.
        /// </summary>
        private const string BaseUrl = "http://tv-guide-api.example/";

        /// <summary>
        /// Joining const strings gives a const, so these can be used in attributes and switch
        /// cases.
        /// </summary>
        public const string NhaCungCapUrl = BaseUrl+"api/nha-cung-cap/list";

        public const string GetListChannelsUrl = BaseUrl+ "api/nha-cung-cap/List-Channel-By-Id";

        public const string GetListProgramsUrl = BaseUrl + "api/channel/Get-List-Program";

        public const string GetProgramsChannelFavorite = BaseUrl + "api/channel/Get-List-Program-Favorite";

        public const string GetProgramsSearch = BaseUrl + "api/channel/Get-List-Program-By-Key";

        public const string GetProgramsByTime = BaseUrl + "api/channel/Get-List-Program-By-Time";
    }
}
