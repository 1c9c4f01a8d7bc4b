/*
 * Pauses and resumes groups of components by a shared name. Every Pauser adds itself to a static
 * list on Awake and removes itself on OnDestroy. The static Pause and Resume methods call OnPause
 * or OnResume on each Pauser whose name equals the argument. OnPause records the Behaviours that
 * are enabled on the object, or on it and its children, and disables them; OnResume re-enables the
 * recorded ones. A second pause before a resume does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class

//=============================================================================
/// <summary>
/// 管理名と紐づいているビヘイビア[Behaviour]を一時停止していたり、再開できます
/// </summary> 
Pauser : MonoBehaviour
//=============================================================================
{
	//==================================================================================
	// INSTANCE
	//==================================================================================
	[SerializeField]
	private string _name = string.Empty;
	[SerializeField]
	private bool _child_flg = true;
	
	//==================================================================================
	// PROPERTY
	//==================================================================================
	public string pauseName
	{
		get { return _name; }
		set { _name = value; }
	}
	public bool child_flg
	{
		get { return _child_flg; }
		set { _child_flg = value; }
	}

	//==================================================================================
	// BEHIVIOUR
	//==================================================================================
	void Awake()
	{
		_targets.Add( this );
	}
	
	void OnDestroy()
	{
		_targets.Remove( this );
	}
	
	void OnPause( bool a_self_exclusion, bool a_camera_exclusion = false )
	{
		// A non-null _pause_behavs means this Pauser is already paused, so a repeated pause cannot
		// overwrite the recorded states.
		if( _pause_behavs != null )
		{
			return;
		}
		
		// Only enabled components are recorded, so resume re-enables exactly what this pause
		// turned off and leaves components that were already disabled alone. The Pauser is itself
		// a Behaviour, so it is recorded and disabled too unless self exclusion applies.
		_pause_behavs = System.Array.FindAll( ( _child_flg )? GetComponentsInChildren<Behaviour>():GetComponents<Behaviour>(), ( Behaviour obj ) =>
		{
			return( obj.enabled );
		} );
		
		_pause_state = new bool[ _pause_behavs.Length ];
		
		for( int i=0; i<_pause_behavs.Length; i++ )
		{
			_pause_state[ i ] = _pause_behavs[ i ].enabled;
			
			// Self exclusion skips every recorded component on this Pauser's own GameObject, not
			// only the Pauser. They stay enabled but are still recorded.
			if( a_self_exclusion )
			{
				if( gameObject == _pause_behavs[ i ].gameObject )
				{
					continue;
				}
			}

			bool _cameraFlag = false;
			// カメラを除外するか
			if( a_camera_exclusion == true )
			{
				// GetType() equality matches Camera exactly, so with camera exclusion cameras are
				// set to true, staying enabled, while every other recorded component is disabled.
				if( _pause_behavs[i].GetType() == typeof( Camera ) )
				{
					_cameraFlag = true;
				}
			}

			_pause_behavs[ i ].enabled = _cameraFlag;
		}
	}
	
	void OnResume()
	{
		if( _pause_behavs == null )
		{
			return;
		}
		
		for( int i=0; i<_pause_behavs.Length; i++ )
		{
			// A component destroyed while paused compares equal to null under Unity's equality, so
			// it is skipped.
			if( _pause_behavs[ i ] == null )
			{
				continue;
			}
			
			_pause_behavs[ i ].enabled = _pause_state[ i ];
		}
		
		// Clearing both arrays marks the Pauser as not paused for IsPause and lets the next
		// OnPause record afresh.
		_pause_behavs = null;
		_pause_state = null;
	}
	
	//==================================================================================
	// OTHER
	//==================================================================================
	static List<Pauser> _targets = new List<Pauser>();
	
	private Behaviour[] _pause_behavs;
	private bool[] _pause_state;

	/// <summary>
	/// Returns the GameObject of the first registered Pauser whose name matches exactly, in
	/// registration order.
	/// </summary>
	public static GameObject GetPauserObject(string name = "")
	{
		foreach( Pauser target in _targets )
		{
			if( target._name != name )
				continue;
			
			return target.gameObject;
		}

		return null;
	}

	/// <summary>
	/// 引数の管理名の何れかに該当する[Pauser]のビヘイビア[Behaviour]を一時停止させます
	/// ※引数が""の場合はすべてのビヘイビア[Behaviour]が対象となります
	/// </summary> 
	public static void Pause( string name = "", bool a_self_exclusion = false, bool a_camera_exclusion = false )
	{
		// Only Pausers whose name equals the argument exactly are paused, and every Pauser that
		// shares that name is paused.
		foreach( Pauser target in _targets )
		{
			if( target._name != name )
			{
				continue;
			}

			target.OnPause( a_self_exclusion, a_camera_exclusion );
		}
	}

	/// <summary>
	/// A name listed twice calls OnPause twice on the same Pauser, but the second call returns
	/// early.
	/// </summary>
	public static void Pause( string[] name, bool a_self_exclusion = false, bool a_camera_exclusion = false )
	{
		foreach( Pauser target in _targets )
		{
			foreach( string n in name )
			{
				if( target._name != n )
				{
					continue;
				}

				target.OnPause( a_self_exclusion, a_camera_exclusion );
			}
		}
	}

	/// <summary>
	/// 引数の管理名の何れかに該当する[Pauser]のビヘイビア[Behaviour]を再開させます
	/// ※引数が""の場合はすべてのビヘイビア[Behaviour]が対象となります
	/// </summary> 
	public static void Resume( string name = "" )
	{
		foreach( Pauser target in _targets )
		{
			if( target._name != name )
			{
				continue;
			}

			target.OnResume();
		}
	}
	
	public static void Resume( string[] name )
	{
		foreach( Pauser target in _targets )
		{
			foreach( string n in name )
			{
				if( target._name != n )
				{
					continue;
				}

				target.OnResume();
			}
		}
	}
	
	/// <summary>
	/// Only the first Pauser with the name is checked; others that share it are not.
	/// </summary>
	public static bool IsPause( string name = "" )
	{
		foreach( Pauser target in _targets )
		{
			if( target._name != name )
			{
				continue;
			}

			return( target._pause_behavs != null );
		}

		return( false );
	}
}
