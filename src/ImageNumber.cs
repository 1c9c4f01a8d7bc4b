using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public static class IEnumerableExtensions
{
    /// <summary>
    /// Iterates and invokes the specified action for each item.
    /// </summary>
    /// <typeparam name="T">some enumerable type</typeparam>
    /// <param name="source">the enumerable being extended</param>
    /// <param name="action">the action to invoke per item</param>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
            action(item);
    }

    /// <summary>
    /// Iterates and invokes the specified action with a zero based index as its parameter.
    /// </summary>
    /// <typeparam name="T">some enumerable type</typeparam>
    /// <param name="source">the enumerable being extended</param>
    /// <param name="action">the action to invoke per item and respective index</param>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
    {
        // Pairs each item with its zero based position before calling the action.
        foreach (var item in source.Select((val, index) => new { val, index }))
            action(item.val, item.index);
    }

}


/// <summary>
/// Draws an integer as one sprite per character, reusing digit objects created on earlier calls.
/// </summary>
public class ImageNumber : MonoBehaviour {
    [SerializeField]
    GameObject       _parent; // 親オブジェクト
	List<SpriteRenderer> _no_img_list = new List<SpriteRenderer>();
    string _layer_name = "middle";
    int _order = 21;
    int _layer = -1;
	public void SetNumber(int a_number)
	{
		// A negative number includes the '-' character, which is looked up as sprite "num_-".
		string num = a_number.ToString();
        GameObject parent = _parent;
        if (_parent == null)
        {
            parent = this.gameObject;
        }
		for(int i = 0;i < num.Length;++i)
		{
            SpriteRenderer spr = null;
			if( _no_img_list.Count <= i )
			{
				GameObject gobj = new GameObject();
				gobj.name = "digit" + i;
                gobj.transform.parent = parent.transform;
                spr = gobj.AddComponent<SpriteRenderer>();
                spr.sortingLayerName = _layer_name;
                spr.sortingOrder = _order;
                // Only positive layers are applied, so layer 0 set through SetLayer stays off
                // newly created digits.
                if (_layer > 0)
                {
                    gobj.layer = _layer;
                }
				// Digits sit 0.11 units apart, so a 3-digit number spans x = 0, 0.11 and 0.22.
				gobj.transform.localPosition = new Vector3( 0.11f * i , 0 , 0  );
				_no_img_list.Add( spr );
			}
            else 
            {
                spr = _no_img_list[i];
            }
            spr.sprite = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Parts) + "icondata", string.Format("num_{0}",num[i] ) );
		}
		if(_no_img_list.Count > num.Length)
		{
			for(int i = num.Length;i < _no_img_list.Count;++i)
			{
                // Extra digits from a longer earlier number are blanked rather than destroyed, so
                // they can be reused.
                _no_img_list[i].sprite = null;
			}
		}
	}

    public void SetPos(Vector3 a_pos)
    {
        this.gameObject.transform.localPosition = a_pos;
    }

    public void SetOrder(int a_order)
    {
        foreach (SpriteRenderer spr in _no_img_list)
        {
            spr.sortingOrder = a_order;
        }
        // Stored so digit objects created later get the same order.
        _order = a_order;
    }
    public void SetLayerName(string a_layer)
    {
        foreach (SpriteRenderer spr in _no_img_list)
        {
            spr.sortingLayerName = a_layer;
        }
        _layer_name = a_layer;
    }
    public void SetLayer(string a_layer_name)
    {
        SetLayer(LayerMask.NameToLayer(a_layer_name));
    }

    public void SetLayer(int a_layer)
    {
        foreach (SpriteRenderer obj in _no_img_list)
        {
            obj.gameObject.layer = a_layer;
        }
        _layer = a_layer;
    }
}
