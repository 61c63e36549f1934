/*
 * Checks the ViasIndex cell lookup that hands a wheel's train from piece to piece. It also checks
 * that pieces of a replaced scene stop answering, and that LocaleManager fills a literal's named
 * value or falls back to the key.
 */
using UnityEngine;
using Xunit;
using static Juego;

public class BaseTests
{
	[Fact]
	public void WheelEnteringAnotherCellLeavesItsPieceAndEntersTheNext()
	{
		Nivel(3);
		TrainMovement train = Get<TrainMovement>("locomotive_red");
		GameObject wheel = train.transform.Find("TrainPointDel").gameObject;
		// With null as the previous piece this is a first lookup, and the piece at cell (0,0)
		// takes the wheel's train.
		Railway here = ViasIndex.getInstance().checkViaIndex(0, 0, wheel, null);
		Assert.Same(train, here.getTrain());

		// Passing the old piece as the previous one makes the lookup release the train from it
		// once cell (1,0) belongs to another piece.
		Railway next = ViasIndex.getInstance().checkViaIndex(1, 0, wheel, here);
		Assert.NotSame(here, next);
		Assert.Null(here.getTrain());
		Assert.Same(train, next.getTrain());
		Assert.Same(next, ViasIndex.getInstance().checkViaIndex(1, 0, wheel, next));
		// A cell with no piece returns null and still releases the train from the previous piece.
		Assert.Null(ViasIndex.getInstance().checkViaIndex(1, 9, wheel, next));
		Assert.Null(next.getTrain());
	}

	[Fact]
	public void PiecesOfAnUnloadedSceneNoLongerCount()
	{
		Nivel(3);
		Railway rocks = ViasIndex.getInstance().checkViaIndex(3, 2, new GameObject("rueda"), null);
		Assert.False(rocks == null);
		Nivel(1);
		// Unity's overloaded == reports a destroyed object as null, so this holds once loading
		// level 1 has destroyed level 3's piece.
		Assert.True(rocks == null);
		Assert.Null(ViasIndex.getInstance().checkViaIndex(3, 2, new GameObject("rueda"), null));
	}

	[Fact]
	public void LiteralsComeFromTheLocaleFileWithTheirValues()
	{
		LocaleManager.loadCurrentLocale();
		Assert.Equal("Level 7", LocaleManager.getLiteral("NIVEL_NUMBER", "nivel", "7"));
		Assert.Equal("You need 3 stars to play this level.\nReplay the levels before to earn more stars.", LocaleManager.getLiteral("NOT_ENOUGH_STARS", "stars", "3"));
		Assert.Equal("NO_SUCH_KEY", LocaleManager.getLiteral("NO_SUCH_KEY"));
	}
}
