/// <summary>
/// A card's visualization with the position the card now has, before the visualization moves there.
/// </summary>
public class VisualizationPositionPair<TVisualization, TPosition> {
	public TVisualization Visualization { get; private set; }
	public TPosition CardPositionOfCard { get; private set; }

	public VisualizationPositionPair(TVisualization visualization, TPosition cardPositionOfCard) {
		Visualization = visualization;
		CardPositionOfCard = cardPositionOfCard;
	}
}
