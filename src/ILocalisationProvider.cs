public interface ILocalisationProvider
{
	string GetString(string path);
	string GetStringOrEmpty(string path);
}
