/*
 * Runs a card-matching round: shuffles the cards under Cards, deals photos from CardTypes by
 * CardCounts, and judges each pair of clicks. Matched pairs fly to the counter slot of their type;
 * unmatched pairs flip back. Once every card is matched it stops the timer, shows fireworks, moves
 * the slot of the type collected most to the world origin, starts a dialog and then shows the
 * result panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using game;
using CommonIncludes_decorator;

namespace CardGame
{
    public class CardGameController : MonoBehaviour
    {

        public List<Sprite> CardTypes;
        public List<int> CardCounts; 
        public List<Transform> FinPositions = new List<Transform> ();
        Text[] CardCountTexts;
        int[] curentCardCounts;
        public float CardFlySpeed=1;

		int score;
		Text scoreText;
		int cardLeft;

		void Start ()
		{
			Transform Cards = transform.Find("Cards");
			InitCards (Cards.GetComponentsInChildren<Card> ());
			InitFinal (FinPositions);
			scoreText=transform.Find("Score").GetComponentInChildren<Text>();
            cardLeft = Cards.childCount;
		}

		void InitFinal (List<Transform> finPositions)
		{
			CardCountTexts=new Text[finPositions.Count];
			// Slots beyond CardTypes are hidden, so FinPositions needs at least as many entries as
			// CardTypes.
			for (int i = 0; i < CardTypes.Count; i++)
			{
				CardCountTexts[i]=finPositions[i].GetComponentInChildren<Text>();
				CardCountTexts[i].text="0";
				finPositions[i].Find("Photo").GetComponent<Image>().sprite=CardTypes[i];
			}
			for (int i = CardTypes.Count; i < finPositions.Count; i++)
			{
				finPositions[i].gameObject.SetActive(false);
			}
			curentCardCounts = new int[finPositions.Count];

		}

		void InitCards (Card[] Cards)
		{
			int total = Cards.Length;
			for (int i = 0; i < Cards.Length; i++)
			{
				// Fisher–Yates shuffle: each slot swaps with a random one at or after it, so every
				// order is equally likely.
				int secondIndex = Random.Range (i, total);
				Card tempCard = Cards [secondIndex];
				Cards [secondIndex] = Cards [i];
				Cards [i] = tempCard;
			}
            int j = 0;
            // Deals types in list order and uses up CardCounts, whose sum must reach the card
            // count; counts 2 and 2 give two cards of type 0, then two of type 1, in shuffled
            // slots.
            for (int i = 0; i < total; i++)
            {
                if (CardCounts[j]<=0)
                {
                    j++;
                }
                CardCounts[j]--;
                Cards[i].SetCard(this,CardTypes[j]);

            }
		}
		// Update is called once per frame
		void Update ()
		{
		}

		Card privCard;
		internal void ClickOn (Card card,float timeToOpen)
		{
			// The first click stores the card; a second click on another card scores a point
			// whether or not the pair matches.
			if (privCard == card)
				return;
			if (privCard == null)
			{
				privCard = card;
				return;
			}
			ChangeScore(1);
			StartCoroutine(PairAnimate (privCard, card, timeToOpen));


            if (Card.isSpriteEqual(privCard, card))
            {
                // cardLeft counts unmatched cards, so a match removes two.
                cardLeft -= 2;
            }
            if (cardLeft <= 0)
            {
                StartCoroutine(showLevelResultPanel(4.0f));
            }
            privCard = null;
		}

        private IEnumerator PairAnimate(Card firstCard, Card secondCard, float timeToOpen)
		{
			// Waiting the flip time shows the second card before a mismatch turns both back.
			yield return new WaitForSeconds (timeToOpen);

			if (!Card.isSpriteEqual (firstCard, secondCard))
			{
				firstCard.Hide ();
				secondCard.Hide ();
				yield break;
			}
			int index = 0;
			for (int i = 0; i < CardTypes.Count; i++)
			{
				if (firstCard.IsSprite (CardTypes[i]))
				{
					index = i;
				}
			}
			// As last siblings, both cards draw above the other UI while they fly.
			firstCard.transform.SetAsLastSibling();
			secondCard.transform.SetAsLastSibling();
            StartCoroutine (CardFly (firstCard, index));
            StartCoroutine (CardFly(secondCard, index));
		}

		IEnumerator CardFly(Card card, int typeIndex )
		{
			yield return MoveCurves.Parabola (card.transform,FinPositions [typeIndex].position, CardFlySpeed);
			curentCardCounts [typeIndex]++;
			CardCountTexts [typeIndex].text = curentCardCounts [typeIndex].ToString ();
			card.Off ();
		}

        public void ChangeScore(int delta)
        {
            score += delta;
            scoreText.text = "Счет:\n" + score.ToString();
        }

        private IEnumerator showLevelResultPanel(float time)
        {
            transform.Find("UpPanel").Find("timing").GetComponent<CLevelTiming>().StopTimer();

            transform.Find("fireworks").gameObject.SetActive(true);
            if (time > 0.0f) yield return new WaitForSeconds(time / 2);

            Transform CardWin = GetWinCard();
            yield return MoveCurves.Parabola(CardWin, Vector3.zero, CardFlySpeed);

            if (time > 0.0f) yield return new WaitForSeconds(time / 2);

            Transform dialogPanel = this.transform.Find("dialog_panel");
            dialogPanel.GetComponent<InGameDialog>().StartInGameDialog(dialogPanel.GetComponent<CDialog>());
            yield return new WaitForSeconds(1);

            Transform panel = this.transform.Find("level_result_panel");
            panel.GetComponent<CLevelResult>().show();
        }

        private Transform GetWinCard()
        {
            int winCardIndex = 0;
            // Ties go to the lowest index, since only a strictly larger count replaces the winner.
            for (int i = 1; i < CardCounts.Count; i++)
                if (curentCardCounts[i] > curentCardCounts[winCardIndex])
                    winCardIndex = i;
            for (int i = 0; i < FinPositions.Count; i++)
                if (i != winCardIndex)
                    FinPositions[i].gameObject.SetActive(false);
            FinPositions[winCardIndex].GetComponentInChildren<Text>().enabled = false;
            return FinPositions[winCardIndex];
        }
        }
}
