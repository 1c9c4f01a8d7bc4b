/*
 * Holds an event ID with _min, _max and _point values, all set by name from a meta dictionary.
 */
using System.Collections.Generic;

public class EventPointCnvDataM {
	public int _data_id;
	public int _event_id;
	public int _min;
	public int _max;
	public int _point;

	public EventPointCnvDataM() {
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}
}
