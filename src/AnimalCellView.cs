/*
 * Cell view for the scroller list: each row is handed one ScrollerData item and shows its
 * animalName in a Text field.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class AnimalCellView : EnhancedScrollerCellView
{
    public Text animalNameText;         // A reference to the name field of the animal cell
    
	public void SetData(ScrollerData data)
    {
        // Sets the name field on the cell to our animals name.
        animalNameText.text = data.animalName;
    }
}
