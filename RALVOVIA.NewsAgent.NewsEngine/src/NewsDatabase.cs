/*
 * Delegate signatures reporting database initialization progress and a language code with its
 * description.
 */
namespace RALVOVIA.NewsAgent.NewsEngine {
	public delegate void DatabaseInitializationDelegate(float progress);
	public delegate void NewLanguageEventDelegate(string code, string description);
}
