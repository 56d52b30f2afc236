/*
 * Fills a list item control with the Description of the ItemListVariableCourse data it is given.
 */
using Bitverse.Unity.Gui;

public class ListVariableCoursePopulator : IPopulator {
	
	#region IPopulator implementation
	
	public void Populate (BitControl renderer, object data, int index, bool selected)
	{
		renderer.Content.text = (data as ItemListVariableCourse).Description;
	}
	
	#endregion
	
}
