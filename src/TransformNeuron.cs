/*
 * Drives a scene object's localPosition from child vector neurons. The node's text names the
 * GameObject, which is looked up on first use. An absolute position child takes precedence, and
 * otherwise an offset child is added to the local position captured at lookup. Initialise and
 * every change call Refresh.
 */
using DeepThought;
using UnityEngine;

public class TransformNeuron : NeuronEx
{
	//Transform Data
	Transform _transform = null;
	VectorNeuron _position;	
	VectorNeuron _offset;	

	/// <summary>
	/// Captured once, when the transform is first found; offsets are applied relative to it.
	/// </summary>
	Vector4 _initialPosition;

	public TransformNeuron( Neuron parent, CreationParameters parameters )
        : base( parent, parameters )
    {
		_position = tryGetChild( "position" ) as VectorNeuron;
		_offset = tryGetChild( "offset" ) as VectorNeuron;
    }

	/// <summary>
	/// Returns true only when the lookup has just succeeded. With a cached transform it returns
	/// false, so callers test _transform first, as Refresh does.
	/// </summary>
	bool FindTransform()
	{
		if( _transform == null )
		{
			string path = Text;
			// GameObject.Find only finds active objects, so the lookup is retried on each refresh
			// until it succeeds.
			GameObject gameObj = GameObject.Find( path	);
			if( gameObj != null )
			{
				_transform = gameObj.transform;
				_initialPosition = _transform.localPosition;
				Debug.Log( "Found transform! " + path );
				return true;
			}	
			else
			{
				Debug.LogWarning( "Could not find transform " + path );
			}
		}
		return false;
	}

	public override void onMessage( Neuron messageItem, Neuron resultItem )
	{
        base.onMessage( messageItem, resultItem );

        string msg = messageItem.getName();

		switch( msg )
		{
		case INITIALISE_STRING:
			Refresh( null );
			break;
		}
	}

	void Refresh( string changePath )
	{
		Debug.Log( "Transform change!" );

		//find the transform if we need it
		if( _transform == null && !FindTransform() )
			return;

		//Set Position
		if( _position != null )
		{
			// A null path, as sent on initialise, applies the value. Otherwise only changes whose
			// path contains the child's name apply it.
			if( changePath == null || changePath.Contains( "position" ) )
			{
				_transform.localPosition = _position.vector;
			}
		}
		else if( _offset != null )
		{
			if( changePath == null || changePath.Contains( "offset" ) )
			{
				// Example: an initial position of (1, 0, 0) plus an offset of (0, 2, 0, 0) gives
				// (1, 2, 0). The w component is dropped when the value is assigned to
				// localPosition.
				_transform.localPosition = _initialPosition + _offset.vector;
			}
		}
	}

	public override bool onChange( string changePath )
	{
		Refresh( changePath );
		return true;
	}

}
