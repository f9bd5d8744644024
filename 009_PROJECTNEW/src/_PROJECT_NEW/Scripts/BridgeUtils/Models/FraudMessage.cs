/*
 * Payload model for fraud_detected events; only action_details reaches the popup.
 */
namespace _PROJECT_NEW.Scripts.BridgeUtils.Models
{
    public class FraudMessage
    {
        public string action { get; set; }
        public FraudActionDetails action_details { get; set; }
    }

    public class FraudActionDetails
    {
        public string header { get; set; }
        public string message { get; set; }
    }
}
