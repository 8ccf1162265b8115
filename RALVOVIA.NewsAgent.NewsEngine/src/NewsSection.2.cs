/*
 * Delegate signatures for section progress events and for changes to the section list.
 */
namespace RALVOVIA.NewsAgent.NewsEngine {
	public delegate void NewsSectionEventDelegate(NewsSection sender, float progress);
	public delegate void SectionListChangedDelegate();
}
