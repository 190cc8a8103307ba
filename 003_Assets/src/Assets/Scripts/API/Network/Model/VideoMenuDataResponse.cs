/*
 * Serializable response model whose body lists VideoMenuData entries and is built only through its
 * constructor.
 */
using System.Collections.Generic;
using System;

namespace Model.Response
{
    [Serializable]
    public class VideoMenuDataResponse:BaseResult
    {
        public List<VideoMenuData> body { get; set; }

        public VideoMenuDataResponse(List<VideoMenuData> body)
        {
            this.body = body;
        }
    }
}
