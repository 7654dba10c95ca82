/// <summary>
/// The names of the bind files Sys.file[] holds (RSConnect.dataName: "data", "map", "table").
/// 0 to 197 are the images of the "data" resource, one GIF each (the field character sheets,
/// the battle party and effect images, the fonts and the world images); 198 is the "table"
/// resource and 199 the "map" resource, whose entries are read by name.
/// </summary>
public class DataName
{
	public static string[] file_tbl = new string[] {
		"000.gif", "001.gif", "002.gif", "003.gif", "004.gif", "005.gif", "006.gif", "007.gif", "008.gif", "009.gif",
		"010.gif", "011.gif", "012.gif", "013.gif", "014.gif", "015.gif", "016.gif", "017.gif", "018.gif", "019.gif",
		"020.gif", "021.gif", "022.gif", "023.gif", "024.gif", "025.gif", "026.gif", "027.gif", "028.gif", "029.gif",
		"030.gif", "031.gif", "032.gif", "033.gif", "034.gif", "035.gif", "036.gif", "037.gif", "038.gif", "039.gif",
		"040.gif", "041.gif", "042.gif", "043.gif", "044.gif", "045.gif", "046.gif", "047.gif", "048.gif", "049.gif",
		"050.gif", "051.gif", "052.gif", "053.gif", "054.gif", "055.gif", "056.gif", "057.gif", "058.gif", "059.gif",
		"060.gif", "061.gif", "062.gif", "063.gif", "064.gif", "065.gif", "066.gif", "067.gif", "068.gif", "069.gif",
		"070.gif", "071.gif", "072.gif", "073.gif", "074.gif", "075.gif", "076.gif", "077.gif", "078.gif", "079.gif",
		"080.gif", "081.gif", "082.gif", "083.gif", "084.gif", "085.gif", "086.gif", "087.gif", "088.gif", "089.gif",
		"090.gif", "091.gif", "092.gif", "093.gif", "094.gif", "095.gif", "096.gif", "097.gif", "098.gif", "099.gif",
		"100.gif", "101.gif", "102.gif", "103.gif", "104.gif", "105.gif", "106.gif", "107.gif", "108.gif", "109.gif",
		"110.gif", "111.gif", "112.gif", "113.gif", "114.gif", "115.gif", "116.gif", "117.gif", "118.gif", "119.gif",
		"120.gif", "121.gif", "122.gif", "123.gif", "124.gif", "125.gif", "126.gif", "127.gif", "128.gif", "129.gif",
		"130.gif", "131.gif", "132.gif", "133.gif", "134.gif", "135.gif", "136.gif", "137.gif", "138.gif", "139.gif",
		"140.gif", "141.gif", "142.gif", "143.gif", "144.gif", "145.gif", "146.gif", "147.gif", "148.gif", "149.gif",
		"150.gif", "151.gif", "152.gif", "153.gif", "154.gif", "155.gif", "156.gif", "157.gif", "158.gif", "159.gif",
		"160.gif", "161.gif", "162.gif", "163.gif", "164.gif", "165.gif", "166.gif", "167.gif", "168.gif", "169.gif",
		"170.gif", "171.gif", "172.gif", "173.gif", "174.gif", "175.gif", "176.gif", "177.gif", "178.gif", "179.gif",
		"180.gif", "181.gif", "182.gif", "183.gif", "184.gif", "185.gif", "186.gif", "187.gif", "188.gif", "189.gif",
		"190.gif", "191.gif", "192.gif", "193.gif", "194.gif", "195.gif", "196.gif", "197.gif",
		"table", "map"
	};
}
