/*
 * Loads the mixer skill rate table from a local DB file into a list of target-level and rate
 * pairs. GetDataMList returns an empty list when the file is absent or the load status is nonzero,
 * and otherwise adds one entry per dictionary member.
 */
using System.Collections.Generic;
using System.IO;


public class MixerSkillRateDataM {

	public int _target_lv;
	public int _rate;

	/// <summary>
	/// Get DB File -> Dictionary info -> Data List
	/// </summary>
	public static List<MixerSkillRateDataM> GetDataMList()
	{
		List<MixerSkillRateDataM> data = new List<MixerSkillRateDataM> ();

		int status = 0;
		string filePath = Common.GetLocalInstallFilePath ("db/mixer_skill_rate_data_m.dat");
		if (!File.Exists (filePath)) {
			return data;
		}

		var dic = ObretiaFile.LoadLocalDBFile_toDicionary(filePath, "YOUR_DB_KEY", out status);
		if (status != 0) {
			return data;
		}
		
		foreach (KeyValuePair<string, object> member in dic)
		{

			MixerSkillRateDataM holder = new MixerSkillRateDataM ();

			var obj = member.Value as IDictionary<string, object>;
			// Each member must be a dictionary whose target_lv and rate values parse as integers;
			// otherwise the whole load throws.
			holder._target_lv = int.Parse(obj["target_lv"].ToString());
			holder._rate = int.Parse(obj["rate"].ToString ());
			data.Add(holder);
		}

		return data;
	}

}
