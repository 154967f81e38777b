/*
 * Builds a state-service request from the child of the callback neuron's config that matches the
 * requested method name, appending any extra arguments to its path. On success it sends the
 * callback neuron a reply node named after the method, merged with the response data. If the
 * config has no such child, the constructor logs an error and returns before the callback is
 * stored or create is called.
 */
using System;
using UnityEngine;
using DeepThought;

public class ConfiguredRequest : AStateServiceRequest
{
	public ConfiguredRequest(Neuron callbackItem, string callMethod, params string[] args)
	{	
		_callMethod = callMethod;
		
        Debug.LogWarning("ConfiguredRequest: " + _callMethod);
		
		LUFConfig config = Facades<LEGOIDFacade>.Instance.GetConfigFromNeuron(callbackItem);
		
        _callNode = config.tryGetChild(_callMethod);
		if (_callNode == null)
		{
			Debug.LogError("Config does not contain callNode '" + _callMethod + "'");
			return;	
		}

        string callpath = _callNode.Text;

        if (args != null)
		{
            foreach (String s in args)
            {
                // Each argument becomes one path segment, so a call node text of "user/get" with
                // args "a" and "b" gives "user/get/a/b".
                callpath += "/" + s;
            }
		}

		_callbackItem = callbackItem;
        create(config, callpath, null, string.Empty, _callNode);
	}

    protected override void ResponseSuccess(Neuron eData)
    {
        base.ResponseSuccess(eData);

        Neuron reply = Neuron.generate("<node name=\"" + _callMethod + "\"/>");

        reply.merge(eData);

        _callbackItem.message(reply);
    }

    protected override void ResponseFailure(Neuron eData)
    {
        base.ResponseFailure(eData);
    }

	Neuron _callbackItem;
    Neuron _callNode;
    string _callMethod;
}
