public interface IEventData
{
	string ErrorText { get; set; }
	string ResponseText { get; set; }
}
