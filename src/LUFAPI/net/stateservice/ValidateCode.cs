/*
 * Sends a code to a validation URL and normalizes the numeric ValidationResult and EarnedPoints in
 * the reply before passing it on. The constructor creates a GameObject holding an unencrypted
 * UnityUrlRequest aimed at config.url plus "/" and the code, and subscribes to its events.
 * setListeners stores the caller's callbacks, and execute starts the request with encryption type
 * "none". Listeners must be set before a reply arrives, because replies that arrive earlier are
 * not passed on.
 */
using UnityEngine;
using DeepThought;
using System.Security;


namespace LUFAPI.net.stateservice
{
    public class ValidateCode
    {
        protected UnityUrlRequest request;

        protected StateServiceEvent responseSuccessEvent;
        protected StateServiceEvent responseFailureEvent;

        /// <summary>
        /// -77 remains until a reply is handled, and it differs from the 0 and -9999 defaults that
        /// the handlers write.
        /// </summary>
        public int ValidationResult = -77;
        public string Code = string.Empty;
	
		protected static string serviceUrl = ApplicationSettings.CODE_VALIDATION_URL;
        
        public ValidateCode(string code, LUFConfig config)
        {   
            Code = code;

            GameObject requestObject = new GameObject();
            requestObject.name = "ValidateCodeRequest[" + code + "]";
            request = requestObject.AddComponent<UnityUrlRequest>();
			
			// has to be in this format - http://example.com/code/<CODE>
			request.Url = string.Format("{0}/{1}", config.url, code);
			request.IsEncrypted = false;
            
            request.CallSuccess += ResponseSuccess;
            request.CallFailed += ResponseFailure;
        }
        
        public void setListeners(StateServiceEvent successEvent, StateServiceEvent failureEvent)
        {
            responseSuccessEvent = successEvent;
            responseFailureEvent = failureEvent;
        }


        public void execute()
        {
			if (ApplicationSettings.DO_DEBUG) Debug.Log("executing...");
			request.startRequest("none");
        }

        protected void ResponseSuccess(Neuron eData)
        {
            Neuron n = eData.tryGetNeuron("ValidationResult");
            // A missing ValidationResult becomes 0 on success, and writing it back through
            // getNeuron with true makes the node exist for listeners.
            ValidationResult = n != null ? (int)n.Number : 0;
            eData.getNeuron("ValidationResult", true).Number = ValidationResult;
            
            Neuron epoints = eData.tryGetNeuron("EarnedPoints");
            // EarnedPoints follows the same rule and defaults to 0 when absent.
            eData.getNeuron("EarnedPoints", true).Number = (epoints == null ? 0 : epoints.Number);

            // raise event
            if (responseSuccessEvent != null)
            {
                responseSuccessEvent(eData);
            }
        }

        protected void ResponseFailure(Neuron eData)
        {
            Neuron n = eData.tryGetNeuron("ValidationResult");
            // On failure a missing result becomes -9999 instead, so listeners can tell a failed
            // call from a success with no result.
            ValidationResult = n != null ? (int)n.Number : -9999;
            eData.getNeuron("ValidationResult", true).Number = ValidationResult;
            
			if (responseFailureEvent != null)
            {
                responseFailureEvent(eData);
            }
        }

        protected void clean()
        {
            request = null;
        }
    }
}
