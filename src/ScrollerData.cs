/*
 * The data of one scroller row: the name AnimalCellView shows.
 */
public class ScrollerData
{
    public string animalName;
}
