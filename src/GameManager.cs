/*
 * Runs one round of a card game in which the player removes table cards whose ranges add up to 15,
 * or four cards of equal range. Clicks come in through CardSelect, which keeps the shared
 * selectedCards list. On a match it moves the set onto the target pile, refills each freed place
 * from the top of the pack and stores the whole move as one GameEvent in the History component.
 * CheckWin reports a win once the table has no cards left, while TimeOver ends the game as lost
 * and sets IsGameOver, which ToMenu reads before saving an unfinished game. Hint looks for the
 * first matching set on the table and highlights it, clearing any manual selection first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;

public class GameManager : MonoBehaviour {
    public CardInformation CurrentCard;
    public GameObject table;
    public GameObject pack;
    public GameObject target;

    public AudioClip CardSound;

    public GameObject WinDialog;
    public AudioClip WinSound;

    public GameObject LoseDialog;
    public AudioClip LoseSound;

    public GameObject TimerObject;

    public GameObject BuyHintsDialog;

    public GameObject SettingsDialog;

    public float CardWidth;
    public float CardHeight;

    /// <summary>
    /// Tint given to a card while it is selected; deselecting or moving the card sets it back to
    /// white.
    /// </summary>
    public Color32 HintColor = new Color32(180, 180, 180, 255);
    int reopen_count = 1;
    bool IsGameOver = false;

    /// <summary>
    /// Cards picked by the player, in click order; the match rules read the whole list, and on a
    /// match the pack cards fill the freed places in this same order.
    /// </summary>
    List<CardInformation> selectedCards = new List<CardInformation>();

    [HideInInspector]
    public SpriteRenderer srHintFirst;

    /// <summary>
    /// Static, so the count survives scene reloads; it is reset only when the ad is actually shown.
    /// </summary>
    static int IsShowReclame = 0;
    
    /// <summary>
    /// Set in both OnEnable and Start, so other scripts can reach this manager before its Start
    /// runs and again whenever it is re-enabled.
    /// </summary>
    public static GameManager instance = null;
    void Start()
    {
        instance = this;

        // Only a stored value of 1 means a timed game; any other value, including a missing key
        // (GetInt then returns 0), gives an untimed game with the timer hidden.
        if (PlayerPrefs.GetInt("TYPE_TIME") == 1)
        {
            Settings.IsTimeGame = true;
            TimerObject.SetActive(true);
        }
		else
		{
			Settings.IsTimeGame = false;
			TimerObject.SetActive(false);
		}

		IsShowReclame++;

		// Every third Start shows the ad, e.g. counts 1 and 2 do nothing and count 3 shows it and
		// resets to 0; if no ShowReclame instance exists at that point, the count keeps growing
		// and the ad shows at the next Start that finds one.
		if(IsShowReclame>=3 && ShowReclame.instance!=null)
		{
			IsShowReclame = 0;
			ShowReclame.instance.Show();
		}
    }

    void OnEnable()
    {
        instance = this;
    }

	public void StartTimer()
	{
		if (TimerObject != null)
		{
			TimerObject.GetComponent<TimerScript>().StartTimer();
		}
		else
		{
			print("Timer is null");
		}
	}

    /// <summary>
    /// Returns true only when the selection formed a valid set and was moved; returns false when
    /// input is blocked by an unfinished card animation, when the set is still incomplete, or for
    /// four unequal cards.
    /// </summary>
    public bool CardSelect(CardSelect card)
    {

        // проверка на анимацию карт
        GameObject[] tableCards = GameObject.FindGameObjectsWithTag("card");
        // Clicks are refused while any tagged card is still animating, so a selection cannot
        // change mid-move; cards without CardBeautyMove never block.
        foreach (GameObject item in tableCards)
        {
            if (item.GetComponent<CardBeautyMove>())
            {
                if (item.GetComponent<CardBeautyMove>().MovedEnd == false)
                {
                    return false;
                }
            }
        }

        //если карта выбрана, то флаг IsSelected == true, добавляем карту в список выбранных карт
        if (card.IsSelected)
        {
            card.IsSelected = false;
            card.GetComponent<SpriteRenderer>().color = Color.white;

            selectedCards.Remove(card.GetComponent<CardInformation>());
        }
        else
        {
            card.IsSelected = true;
            card.GetComponent<SpriteRenderer>().color = HintColor;

            selectedCards.Add(card.GetComponent<CardInformation>());
        }


        //получем суммму номинала выбранных карт и кол-во карт
        int cardsum = selectedCards.Sum(s => s.range);
        int cardcount = selectedCards.Count;


        //если номинал карт равен 15, значит комбинацию составить можно.
        if (cardsum == 15)
        {
            //создаем игровое событие
            GameEvent ev = new GameEvent();
            ev.TableCards = new List<CardState>();
            ev.PackCards = new List<CardState>();
            //в цыкле перемещаем выбраные карты в игровое поле
            for (int i = 0; i < cardcount; i++)
            {

                Vector3 TargetPos = target.transform.position;
                // The z offset grows with the target's child count, which rises as each card is
                // reparented, so later cards sit in front: with 2 cards already on the target, the
                // first moved card gets z minus 0.2 and the next z minus 0.3.
                TargetPos.z -= 0.1f * target.transform.childCount;
                CardInformation item = selectedCards[i];

                item.GetComponent<CardSelect>().IsSelected = false;

                //в игровое событие добавляем перемещаемые карты
                CardState tableCard = new CardState();
                tableCard.Card = item;
                tableCard.Parent = item.transform.parent;
                tableCard.StartPosition = item.transform.position;
                ev.TableCards.Add(tableCard);

                item.GetComponent<CardBeautyMove>().Move(TargetPos, 10);
                item.gameObject.transform.SetParent(target.transform);


                // Flags mark the card as on the target pile and no longer on the table.
                item.IsTarget = true;
                item.IsPlace = false;
                item.gameObject.GetComponent<SpriteRenderer>().color = Color.white;



                //пристановка новой карты из колоды
                if (pack.transform.childCount > 0)
                {
                    Vector3 change = selectedCards[i].transform.position;

                    //также в игровое событие добавляем перемещаемую карту из колоды 
                    CardInformation card_change = pack.transform.GetChild(pack.transform.childCount - 1).GetComponent<CardInformation>();
                    CardState packCard = new CardState();
                    packCard.Card = card_change;
                    packCard.Parent = card_change.transform.parent;
                    packCard.StartPosition = card_change.transform.position;
                    ev.PackCards.Add(packCard);

                    card_change.GetComponent<CardClosed>().Open();
                    card_change.gameObject.GetComponent<CardBeautyMove>().Move(change, 10);

                    card_change.IsPack = false;
                    card_change.gameObject.transform.SetParent(table.transform);
                }
            }

            //сохраняем игровое событие
            GetComponent<History>().Save(ev);

            // The list is cleared only after the loop, since the loop reads positions from it.
            selectedCards.Clear();

            return true;
        }
		//если номинал не равен 15, но выбрано 4 карты - проверяем, одинаковые ли они
		else if (cardcount == 4)
		{
			//проверка на равнозначность данных карт
			int first_range = 0;
			bool all_equal = true;
			// Each card is compared with the first one, and the loop stops at the first
			// difference.
			for (int i = 0; i < cardcount; i++)
			{
				if (i == 0)
				{
					first_range = selectedCards[i].range;
					continue;
				}

				if (first_range != selectedCards[i].range)
				{
					all_equal = false;
					break;
				}
			}

			// если карты одинаковые
			if (all_equal)
			{
				// Same move as the sum-of-15 branch: record, move to the target, refill from the
				// pack, save and clear.
				GameEvent ev = new GameEvent { TableCards = new List<CardState>(), PackCards = new List<CardState>() };
				for (int i = 0; i < cardcount; i++)
				{
					Vector3 TargetPos = target.transform.position;
					TargetPos.z -= 0.1f * target.transform.childCount;
					CardInformation item = selectedCards[i];

					ev.TableCards.Add(new CardState { Card = item, Parent = item.transform.parent, StartPosition = item.transform.position });

					item.GetComponent<CardBeautyMove>().Move(TargetPos, 10);
					item.gameObject.transform.SetParent(target.transform);


					item.IsTarget = true;
					item.IsPlace = false;
					item.gameObject.GetComponent<SpriteRenderer>().color = Color.white;

					if (pack.transform.childCount > 0)
					{
						Vector3 change = selectedCards[i].transform.position;
						CardInformation card_change = pack.transform.GetChild(pack.transform.childCount - 1).GetComponent<CardInformation>();
						ev.PackCards.Add(new CardState { Card = card_change, Parent = card_change.transform.parent, StartPosition = card_change.transform.position });

						card_change.GetComponent<CardClosed>().Open();
						card_change.gameObject.GetComponent<CardBeautyMove>().Move(change, 10);

						card_change.IsPack = false;
						card_change.gameObject.transform.SetParent(table.transform);
					}
				}

				GetComponent<History>().Save(ev);

				selectedCards.Clear();

				return true;
			}
			else
			{
				// Four unequal cards stay selected and tinted; the player has to deselect one to
				// go on.
				return false;
			}

		}

        // A selection of fewer than four cards that doesn't sum to 15 stays as it is, waiting for
        // more cards; five or more unmatched cards also end here.
        return false;
    }

    /// <summary>
    /// A win is declared only when the table object has no children left; pack cards that have not
    /// been dealt are not counted.
    /// </summary>
    public void CheckWin()    // проверяем есть ли еще карты на столе
    {
        if (table != null)
        {
            if (table.transform.childCount == 0)
            {
                // выиграли
                Settings.WinGame();

                // The dialog is parented under CanvasUI, then its local scale and position are
                // reset, because SetParent keeps the world transform by default.
                GameObject dialog = (GameObject)Instantiate(WinDialog, new Vector3(0, 1, -20), Quaternion.identity);

                GameObject Canvas = GameObject.Find("CanvasUI");
                dialog.transform.SetParent(Canvas.transform);
                dialog.transform.localScale = new Vector3(1, 1, 1);
                dialog.transform.localPosition = new Vector3(0, 0, -10);

                if (AudioScript.instance != null)
                {
                    AudioScript.instance.PlaySound(WinSound);
                }

				if (TimerObject != null) // an untimed game's hidden timer is not kept with the game
					TimerObject.GetComponent<TimerScript>().StopTimer();

				// The analytics label is "game_time" or "game_notime", depending on the mode read
				// in Start.
				string leaderboard_id = "game";
				if (Settings.IsTimeGame == true) {
					leaderboard_id += "_time";
				} else {
					leaderboard_id += "_notime";
				}

				CGoogleAnalytics.LogEvent ("GAME", leaderboard_id, "WIN_GAME", 1);
            }
        }
    }

    /// <summary>
    /// Marks the game as over, so ToMenu no longer saves it, then shows the lose dialog and logs
    /// "lose_time" or "lose_notime".
    /// </summary>
    public void TimeOver()
    {
        {
            IsGameOver = true;
            Settings.LoseGame();

            GameObject dialog = (GameObject)Instantiate(LoseDialog, new Vector3(0, 1, -20), Quaternion.identity);

            GameObject Canvas = GameObject.Find("CanvasUI");
            dialog.transform.SetParent(Canvas.transform);
            dialog.transform.localScale = new Vector3(1, 1, 1);
            dialog.transform.localPosition = new Vector3(0, 0, -10);

            if (AudioScript.instance != null)
            {
                AudioScript.instance.PlaySound(LoseSound);
            }

			string leaderboard_id = "lose";
			if (Settings.IsTimeGame == true) {
				leaderboard_id += "_time";
			} else {
				leaderboard_id += "_notime";
			}

			CGoogleAnalytics.LogEvent ("GAME", leaderboard_id, "LOSE_GAME", 1);
        }
    }

    /// <summary>
    /// A hint is counted through HintPressed only when a set is actually found and highlighted;
    /// with no hints left the buy dialog opens, and when nothing matches nothing happens.
    /// </summary>
    public void Hint()
    {
        //если подсказки закончились, выпадает диалоговое окно, предлагающее их купить
        if (HintSctipt.instance.GetHints()==0)
        {
            //создаем диалоговое окно, вкладываем в ui canvas
            GameObject CanvasUI = GameObject.Find("CanvasUI");
            GameObject dialog = (GameObject)Instantiate(BuyHintsDialog, new Vector3(0, 0, -20), Quaternion.identity);
            dialog.transform.SetParent(CanvasUI.transform);
            dialog.transform.localScale = new Vector3(1, 1, 1);
            return;
        }

        //если на игровом поле осталась только одна карта - подсказку не показываем
        if (table.transform.childCount == 1)
        {
            return;
        }


        //проверяем подходящие комбинации карт
        CardInformation[] cards = new CardInformation[table.transform.childCount];

        // Card components are collected in table child order, which sets the order in which sets
        // are tried.
        for (int i = 0; i < table.transform.childCount; i++)
        {
            cards[i] = table.transform.GetChild(i).GetComponent<CardInformation>();
        }

        //после проверки каждой из комбинаций, нужно сделать снятие всехх выбранных подсказок на столе
        // если есть 4а одинаковых карты номиналом 100 подсвечиваем их
        if(cards.Where(w=>w.range == 100).Count() ==4)
        {
            (cards.Where(w=>w.range==100).ToList()).ForEach(f => f.HintAnimation());
			if (HintSctipt.instance)
                HintSctipt.instance.HintPressed();

            UncheckSelected();
            return;
        }
        else if (cards.Where(w => w.range == 110).Count() ==4)
        {
            (cards.Where(w=>w.range==110).ToList()).ForEach(f => f.HintAnimation());
			if (HintSctipt.instance)
                HintSctipt.instance.HintPressed();
            UncheckSelected();
            return;
        }
        else if(cards.Where(w => w.range == 120).Count() ==4)
        {
            (cards.Where(w=>w.range==120).ToList()).ForEach(f => f.HintAnimation());
			if (HintSctipt.instance)
                HintSctipt.instance.HintPressed();
            UncheckSelected();
            return; 
        }
        else if(cards.Where(w => w.range == 130).Count() == 4)
        {
            (cards.Where(w=>w.range==130).ToList()).ForEach(f => f.HintAnimation());
			if (HintSctipt.instance)
                HintSctipt.instance.HintPressed();
            UncheckSelected();
            return;
        }
       
        //переменная для хранения номинала одной первой выбранной карты
        int ifsum=0;
        //коллекция для хранения подходящих под комбинацию карт
        List<CardInformation> cards_list = new List<CardInformation>();
        //цикл по всем картам на столе
        for (int i = 0; i < cards.Length; i++)
        {
            //в коллекцию добавляем текущую карту
            cards_list.Add(cards[i]);
            //в переменную добавляем номинал текущей карты
            ifsum = cards[i].range;

            //цикл (по всем оставшимся картам на столе)
            for (int j = i + 1; j < cards.Length; j++)
            {
                //первым условием проверяем возможно ли сложить 2е карты, чтоб в сумме получилось 15
                if (ifsum + cards[j].range == 15)
                {
					if (HintSctipt.instance)
                        HintSctipt.instance.HintPressed();
                    // Any manual selection is dropped before highlighting, so the hinted cards and
                    // the selected list never mix.
                    UncheckSelected();
                    cards_list.Add(cards[j]);
                    cards_list.ForEach(f => f.HintAnimation());
                    cards_list.Clear();
                    return;
                }
                //если номинал с добавлением следующей карты еще меньше 15, берем следующую карту
                else if (ifsum + cards[j].range < 15)
                {
                    //для остальных карт
                    for (int u = j + 1; u < cards.Length; u++)
                    {
                        if (ifsum + cards[j].range + cards[u].range == 15)
                        {
							if (HintSctipt.instance)
								HintSctipt.instance.HintPressed();
                            UncheckSelected();
                            cards_list.Add(cards[j]);
                            cards_list.Add( cards[u]);
                            cards_list.ForEach(f => f.HintAnimation());
                            cards_list.Clear();
                            return;
                        }
                        else if( ifsum + cards[j].range + cards[u].range < 15)
                        {
                            //для остальных карт
                            for (int t = u + 1; t < cards.Length; t++)
                            {
                                if ( ifsum + cards[j].range + cards[u].range + cards[t].range == 15)
                                {
									if (HintSctipt.instance)
										HintSctipt.instance.HintPressed();
                                    UncheckSelected();
                                    cards_list.Add(cards[j]);
                                    cards_list.Add(cards[u]);
                                    cards_list.Add( cards[t]);
                                    cards_list.ForEach(f => f.HintAnimation());
                                    cards_list.Clear();
                                    return;
                                }else if (ifsum + cards[j].range + cards[u].range + cards[t].range < 15)
                                {
                                    //для остальных карт
                                    for (int k = t + 1; k < cards.Length; k++)
                                    {
                                        if (ifsum + cards[j].range + cards[u].range + cards[t].range + cards[k].range == 15)
                                        {
											if (HintSctipt.instance)
												HintSctipt.instance.HintPressed();
                                            UncheckSelected();
                                            cards_list.Add(cards[j]);
                                            cards_list.Add(cards[u]);
                                            cards_list.Add(cards[t]);
                                            cards_list.Add(cards[k]);
											cards_list.ForEach(f => f.HintAnimation());
                                            cards_list.Clear();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Resets the candidate list before the next starting card, since the list only ever
            // holds card i at this point.
            cards_list.Clear();
        }

    }
    

    /// <summary>
    /// Settings dialog is placed under CanvasUI with its scale reset; its position is left as set
    /// by Instantiate.
    /// </summary>
    public void OpenSettings()
    {
        GameObject dialog = (GameObject)Instantiate(SettingsDialog, new Vector3(0, 0, -20), Quaternion.identity);
        dialog.transform.SetParent(GameObject.Find("CanvasUI").transform);
        dialog.transform.localScale = new Vector3(1, 1, 1);
    }

    // menu button: a game still being played is kept while the menu shows; a won or given-up one is not
    public void ToMenu()
    {
        // A won game has an empty table and fails the first test, and a lost one has IsGameOver
        // set by TimeOver, so only a game still in progress is saved.
        if (table.transform.childCount != 0 && !IsGameOver)
            Undestroyed.instance.Save();
        UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
    }

    /// <summary>
    /// Each selected card is told to UnCheck before the list is emptied, so no card stays tinted
    /// once it leaves the list.
    /// </summary>
    public void UncheckSelected()
    {
        selectedCards.ForEach(f => f.GetComponent<CardSelect>().UnCheck());
        selectedCards.Clear();
    }
}
