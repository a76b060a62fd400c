/*
 * Defines the JSON shapes of the nesting job. Data is what startNestDo deserializes from its input
 * string and serializes back, so one instance carries both the request and the result. Each
 * NestPart in P supplies Uid, RoationStrategy, hasZF and either Lines or Length and Width, and
 * receives Rotation, TranslateX, TranslateY and Group; Data.Count receives the sheet count.
 * Properties without a JsonProperty attribute still serialize under their own names, because
 * Newtonsoft includes public properties by default. Fields startNestDo never reads, such as
 * Material or Qty, go back out as they were parsed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;

namespace MITEVEX.MES.Lib
{
    /// <summary>
    /// 优化JSON反馈数据结构
    /// const _NGetOptimizationData1 = function(spid){
    ///return"{" +
    ///			"\"sMaterial\":\"材料mm厚\"," +                              //1	板材材质
    ///			"\"Loop\":1," +                                              //1	遍历次数
    ///			"\"Count\":1," +                                             //1	一共有几版
    ///			"\"PutPos\":0," +                                            //1	放置位置中心定位：0,左定位：1,右定位：2
    ///			"\"FirstTwo\":1," +                                          //1	优先前两排：0,优先左右最后：1,自动排列：2
    ///			"\"LoopSort\":0," +                                          //1	遍历线程操作类型：遍历板材长度领先0;遍历X无缝隙铺底领先1
    ///			"\"sidespace\":5.0," +                                       //1	封边间距
    ///			"\"cutspace\":5.0," +                                        //1	切割间距
    ///        "\"Height\":0," +                                            //1   定位偏移Y
    ///        "\"Width\":0," +                                             //1   定位偏移X
    ///			"\"Area\":2440.0*1220.0," +                                  //1	板材面积
    ///			"\"P\":["                                                    //P	板材分块数据
    ///}
    /// </summary>
    public class Data
    {
        // 材料
        [JsonProperty("sMaterial")]
        public String sMaterial { get; set; }
        // 遍历次数
        [JsonProperty("Loop")]
        public int Loop { get; set; }
        // 一共多少板
        [JsonProperty("Count")]
        public int Count { get; set; }
        // 放置位置
        [JsonProperty("PutPos")]
        public int PutPos { get; set; }
        // 优先前两排
        [JsonProperty("FirstTwo")]
        public int FirstTwo { get; set; }
        // 遍历线程操作类型：遍历板材长度领先0;遍历X无缝隙铺底领先1
        [JsonProperty("LoopSort")]
        public int LoopSort { get; set; }
        // 封边间距
        [JsonProperty("sidespace")]
        public double sidespace { get; set; }
        // 切割间距
        [JsonProperty("cutspace")]
        public double cutspace { get; set; }
        // 偏移Y
        [JsonProperty("Height")]
        public double Height { get; set; }
        // 偏移X
        [JsonProperty("Width")]
        public double Width { get; set; }
        // 板材面积
        [JsonProperty("Area")]
        public double Area { get; set; }
        // 分块数据
        [JsonProperty("P")]
        public List<NestPart> P { get; set; }
        // 是否自动翻转
        [JsonProperty("cantwo")]
        public bool cantwo { get; set; }
        // 均匀铺板
        [JsonProperty("average")]
        public int average { get; set; }
    }

    /// <summary>
    /// 套料反馈数据结构
    /// </summary>
    public class SingleJsData
    {
        // 材料
        [JsonProperty("sMaterial")]
        public String sMaterial { get; set; }
        // 版本
        [JsonProperty("Ver")]
        public String Ver { get; set; }
        // 剔除顺序：D:U↓;1:D←↓;2:U←D;3:U←D→U;4:D↓→↑;5:D→↓
        [JsonProperty("Cutsort")]
        public int Cutsort { get; set; }
        // 循环次数
        [JsonProperty("Loop")]
        public int Loop { get; set; }
        // 标志
        [JsonProperty("Flg")]
        public int Flg { get; set; }
        // 图块
        [JsonProperty("P")]
        public List<NestPart> P { get; set; }
    }

    /// <summary>
    /// 入口数据
    /// </summary>
    public class InJsData
    {
        // 标志
        [JsonProperty("Flg")]
        public int Flg { get; set; }
        // 版本
        [JsonProperty("Ver")]
        public String Ver { get; set; }
        // 循环次数
        [JsonProperty("Loop")]
        public int Loop { get; set; }
        // 排版
        [JsonProperty("Data")]
        public List<Data> Data { get; set; }
        // 遍历线程操作类型：遍历板材长度领先0;遍历X无缝隙铺底领先1
        [JsonProperty("LoopSort")]
        public int LoopSort { get; set; }
        // 是否自动翻转
        [JsonProperty("cantwo")]
        public bool cantwo { get; set; }
        // 前两排
        [JsonProperty("FirstTwo")]
        public int FirstTwo { get; set; }
        // 放置位置
        [JsonProperty("PutPos")]
        public int PutPos { get; set; }

        /// <summary>
        /// Read from the "average" key as an integer, like Data.average; startNestDo reads neither
        /// of them. InJsData wraps a list of Data entries under "Data" together with run-wide
        /// settings such as Loop, LoopSort, PutPos, FirstTwo and cantwo, which also exist on each
        /// Data entry.
        /// </summary>
        [JsonProperty("average")]
        public int average { get; set; }
    }

    /// <summary>
    /// 分块数据结构
    /// "{" +
    ///"\"Name\":\"分块编号\"," +                                 //0
    ///"\"Barcode\":\"\"," +                                     //1
    ///"\"Uid\":\"\"," +                                         //2
    ///"\"Points\":\"[]\"," +                                    //3
    ///"\"Material\":\"\"," +                                    //4
    ///"\"Length\":" + (p3.Length * mm_pixel).toFixed(1) + "," + //5
    ///"\"Width\":" + (p3.Width * mm_pixel).toFixed(1) + "," +   //6
    ///"\"AddCutSpace\":" + (p3.Spacing*1.0) + "," +             //7
    ///"\"Thick\":\"\"," +                                       //8
    ///"\"hasZF\":0," +                                          //9
    ///"\"Qty\":0," +                                            //10
    ///"\"Group\":10000," +                                      //11
    ///"\"TranslateX\":0," +                                     //12
    ///"\"TranslateY\":0," +                                     //13
    ///"\"Rotation\":0," +                                       //14
    ///"\"RoationStrategy\":0," +                                //15旋转角类型0无约束1为90倍数约束2为4个约束3为任意角;
    ///"\"Lines\":[" +                                           //16
    ///"		{" +                                             //17从这里开始，和标准的DXF一样，坐标点为反馈坐标点数据数组
    ///"			\"X\":0,\"Y\":0" +
    ///"		},				" +                                            //Lines
    ///"		{" +
    ///"			\"X\":\"0\"," +
    ///"			\"Y\":\"0\"" +
    ///"		}" +
    ///"	]" +
    ///"}";}
    /// </summary>
    public class NestPart
    {
        // 分块名称
        [JsonProperty("Name")]
        public String Name { get; set; }
        // 条码
        [JsonProperty("Barcode")]
        public String Barcode { get; set; }
        // UID
        [JsonProperty("Uid")]
        public String Uid { get; set; }
        // 点
        [JsonProperty("Points")]
        public String Points { get; set; }
        // 材料
        [JsonProperty("Material")]
        public String Material { get; set; }
        // 长度
        [JsonProperty("Length")]
        public double Length { get; set; }
        // 宽度
        [JsonProperty("Width")]
        public double Width { get; set; }
        // 加刃口
        [JsonProperty("AddCutSpace")]
        public double AddCutSpace { get; set; }
        // 厚度
        [JsonProperty("Thick")]
        public double Thick { get; set; }
        // 允许正反
        [JsonProperty("hasZF")]
        public bool hasZF { get; set; }
        // 数量
        [JsonProperty("Qty")]
        public int Qty { get; set; }
        // 群组
        public int Group { get; set; }
        // 偏移X
        public double TranslateX { get; set; }
        // 偏移Y
        public double TranslateY { get; set; }
        // 角度
        public double Rotation { get; set; }
        // 角度策略
        [JsonProperty("RoationStrategy")]
        public int RoationStrategy { get; set; }
        // 线
        [JsonProperty("Lines")]
        public List<Point2D> Lines { get; set; }
        // 是否被使用
        public bool IsUsed { get; set; }
    }

    /// <summary>
    /// 线的结构
    /// </summary>
    public class Point2D
    {
        /// <summary>
        /// Read from the "X" key, since no JsonProperty is given and Newtonsoft matches the
        /// property name, ignoring case when reading. startNestDo adds a part's Lines to its
        /// NestPath in list order, so that order is the order of the outline's vertices. When Lines
        /// is null or empty, a Length by Width rectangle starting at (0,0) is used instead.
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// Given in the part's own frame. startNestDo shifts every point by a per-part Y offset for
        /// stacking, then applies that offset again when computing TranslateY, so input Y values
        /// need not leave room for other parts. For example, a point (0, 5) of a part stacked at
        /// offset 101 reaches the nester as (0, 106).
        /// </summary>
        public double Y { get; set; }
    }

}
