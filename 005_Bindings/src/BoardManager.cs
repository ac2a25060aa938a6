/*
 * Groups GUI animations into boards and switches which board is on screen. Each BoardAnim drives
 * three arrays of animations as one unit, setting them to disable their objects on hide and
 * starting hidden. BoardManager holds one BoardAnim per Board value, with the array index equal to
 * the enum value, so the boards array must follow the enum order from mainMenu (0) on. ShowBoard
 * hides the current board, raises OnBoardHide with the old board, stores the new one, shows it and
 * raises OnBoardShow.
 */
using System;
using UnityEngine;

public class BoardAnim : MonoBehaviour {

	public bool dontHideOther;
	public GuiRectAnim[] guiRectAnims;
	public GuiImageAnim[] guiImageAnims;
	public GuiRectAnim[] controllsAnims;
	public bool isShown;

	/// <summary>
	/// Every animation is set to disable its object on hide before the first hide, so a board
	/// starts fully hidden and inactive.
	/// </summary>
	void Awake() {
		for (int k = 0; k < guiRectAnims.Length; k++) {
			guiRectAnims[k].disableObjectOnHide = true;
		}
		for (int k = 0; k < guiImageAnims.Length; k++) {
			guiImageAnims[k].disableObjectOnHide = true;
		}
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].disableObjectOnHide = true;
		}
		this.HideImmediately();
	}

	public void Show() {
		isShown = true;
		for (int k = 0; k < guiRectAnims.Length; k++) {
			guiRectAnims[k].Show(null);
		}
		for (int k = 0; k < guiImageAnims.Length; k++) {
			guiImageAnims[k].Show();
		}
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].Show(null);
		}
	}
	public void Hide() {
		isShown = false;
		for (int k = 0; k < guiRectAnims.Length; k++) {
			guiRectAnims[k].Hide(null);
		}
		for (int k = 0; k < guiImageAnims.Length; k++) {
			guiImageAnims[k].Hide();
		}
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].Hide(null);
		}
	}
	public void ShowWithoutAnim() {
		isShown = true;
		for (int k = 0; k < guiRectAnims.Length; k++) {
			guiRectAnims[k].ShowImmediately();
		}
		for (int k = 0; k < guiImageAnims.Length; k++) {
			guiImageAnims[k].ShowWithoutAnim();
		}
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].ShowImmediately();
		}
	}
	public void HideImmediately() {
		isShown = false;
		for (int k = 0; k < guiRectAnims.Length; k++) {
			guiRectAnims[k].HideImmediately();
		}
		for (int k = 0; k < guiImageAnims.Length; k++) {
			guiImageAnims[k].HideImmediately();
		}
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].HideImmediately();
		}
	}

	/// <summary>
	/// Only the controls animate out; the board stays marked as shown.
	/// </summary>
	public void HideControls() {
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].Hide(null);
		}
	}
	public void HideControlsImmediately() {
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].HideImmediately();
		}
	}
	/// <summary>
	/// Same as Hide but leaves guiImageAnims on screen.
	/// </summary>
	public void HideWithoutDimmers() {
		isShown = false;
		for (int k = 0; k < guiRectAnims.Length; k++) {
			guiRectAnims[k].Hide(null);
		}
		for (int k = 0; k < controllsAnims.Length; k++) {
			controllsAnims[k].Hide(null);
		}
	}
}


public class BoardManager : MonoBehaviour {

	public enum Board {
		none = -1,
		mainMenu,
		continueGamePopup,
		shop,
		loadingScreen,
		gameplay,
		resultScreen,
		waitForPM,
		dailyBonus,
		rateMePopup,
		loadingAd
	}

	private static BoardManager instance;
	public static BoardManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<BoardManager>();
			}
			return instance;
		}
	}
	public BoardAnim[] boards;
	/// <summary>
	/// The default value is mainMenu (0), not none, so the first ShowBoard call hides board 0
	/// unless the new board has dontHideOther set.
	/// </summary>
	private BoardManager.Board currentBoard;

	public Action<BoardManager.Board> OnBoardShow;
	public Action<BoardManager.Board> OnBoardHide;

	/// <summary>
	/// With dontHideOther on the new board, the old board stays visible underneath, yet OnBoardHide
	/// is still raised with the old board. Showing the board that is already current hides it and
	/// then shows it again.
	/// </summary>
	public void ShowBoard(BoardManager.Board newBoard) {
		if (currentBoard != BoardManager.Board.none && !boards[(int) newBoard].dontHideOther) {
			boards[(int) currentBoard].Hide();
		}
		if (OnBoardHide != null) {
			OnBoardHide(currentBoard);
		}
		currentBoard = newBoard;
		boards[(int) currentBoard].Show();
		if (OnBoardShow != null) {
			OnBoardShow(currentBoard);
		}
	}

	public bool CurrentBoardIs(BoardManager.Board board) {
		return board == currentBoard;
	}

	public BoardManager.Board CurrentBoard {
		get {
			return currentBoard;
		}
	}

	public void HideControlls() {
		boards[(int) currentBoard].HideControls();
	}
	/// <summary>
	/// Shows the whole current board, which brings the controls back along with the rest.
	/// </summary>
	public void ShowControlls() {
		boards[(int) currentBoard].Show();
	}
}
