/*
 * Shows this object when customize opens, and switches it off one second after the main menu, the
 * tournament list or a tournament is shown. Reopening customize first cancels a pending
 * switch-off. SetUp hooks up these handlers and must run before those events fire, and OnDestroy
 * removes the same handlers.
 */
using UnityEngine;

public class InterfaceMenu: MonoBehaviour {
    public OptionsController controller;
    public GameObject menuButtons;
    public void SetUp(){
        IM.ShowMainMenu += EndAnim;
        IM.ShowMainMenu += HideMoneyReturn;
        IM.ShowCustomize += InitAnim;
        IM.ShowCustomize += ShowMoneyReturnS;
        IM.ShowTournamentList += ShowMoneyReturn;
        IM.ShowTournament += ShowMoneuReturnT;
        IM.ShowTournamentList += EndAnim;
        IM.ShowTournament += EndAnimT;
        menuButtons.SetActive(true);
        controller.SetUp();
    }
    void OnDestroy () {
        IM.ShowMainMenu -= EndAnim;
        IM.ShowMainMenu -= HideMoneyReturn;
        IM.ShowCustomize -= InitAnim;
        IM.ShowCustomize -= ShowMoneyReturnS;
        IM.ShowTournamentList -= ShowMoneyReturn;
        IM.ShowTournament -= ShowMoneuReturnT;
        IM.ShowTournamentList -= EndAnim;
        IM.ShowTournament -= EndAnimT;
    }
    /// <summary>
    /// Cancelling the pending Die keeps a quick return to customize from being hidden by an earlier
    /// switch-off.
    /// </summary>
    void InitAnim(OptionsController.CustomState state){
        CancelInvoke("Die");
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Drops the tournament argument so the parameterless EndAnim can serve this event.
    /// </summary>
    void EndAnimT(TournamentMode.TournamentDesc obj){
        EndAnim ();
    }
    void EndAnim(){
        Invoke("Die", 1f);
    }
    void Die(){
        gameObject.SetActive(false);
    }
    void ShowMoneyReturnS(OptionsController.CustomState hstate){
        ShowMoneyReturn();
    }
    void ShowMoneuReturnT (TournamentMode.TournamentDesc obj) {
        ShowMoneyReturn ();
    }
    void ShowMoneyReturn(){
    }
    void HideMoneyReturn(){
    }
}
