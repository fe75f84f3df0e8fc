// The character store of the Menu scene: the carousel (ScrollView, ScrollPositionController,
// CellMaker, one cell template), one Character a HeroType with its sale data and starting save from
// Assets/Scenes/Menu/CharacterStore.json, the 3D models' holder, and the store's buttons and labels.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Ragdoll.Menu;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;
using B = Example.Build;

namespace Example
{
	public static partial class MenuCore
	{
		/// <summary>
		/// Holds the four parts that Store hands back: the store's root object, its StoreCharacters
		/// component, the carousel's position controller and the back button's SLayout. The caller
		/// can then reach them without searching the hierarchy.
		/// </summary>
		internal struct StoreParts
		{
			public GameObject holder;
			public StoreCharacters characters;
			public ScrollPositionController scroll;
			public SLayout back;
		}

		/// <summary>
		/// Builds everything under one "Store" object in three stages. First come the
		/// StoreCharacters component with its buttons and labels, then the carousel, whose pieces
		/// are linked to each other, then one Character per JSON entry. Each Character is
		/// registered with the CellMaker and given the coins and souls handlers passed in.
		/// </summary>
		static StoreParts Store(Transform canvas, Menu menu, CoinsHandler coins, SoulsHandler souls)
		{
			var parts = new StoreParts { holder = Ui("Store", canvas) };
			var holder = parts.holder.transform;
			var store = parts.characters = B.Add<StoreCharacters>("StoreCharacters", holder);
			var logo = B.Image("StoreLogo", holder);
			B.Set(store, "logos", B.Blanks(B.Set(B.Set(new CharNames(), "Logo", logo), "LogoTitle", B.Text("StoreTitle", logo.transform))));
			store.buttonPoints = B.Button("BuyForCoins", holder);
			store.buttonPointText = B.Text("BuyForCoinsPrice", store.buttonPoints.transform);
			store.buttonsSouls = B.Button("BuyForSouls", holder);
			store.buttonSoulsText = B.Text("BuyForSoulsPrice", store.buttonsSouls.transform);
			store.buttonAds = Off(B.Button("BuyForVideo", holder));
			B.Set(store, "adsButtonText", B.Text("BuyForVideoProgress", store.buttonAds.transform));
			B.Set(store, "filedBarForAdsButton", B.Image("BuyForVideoBar", store.buttonAds.transform));
			store.buttonInstagram = Off(B.Button("ShareInstagram", holder));
			store.buttonFacebook = Off(B.Button("ShareFacebook", holder));
			store.buttonPlay = Off(B.Button("Play", holder));
			store.WinInRoulette = Off(B.Image("WinInRoulette", holder));
			B.Text("WinInRouletteText", store.WinInRoulette.transform);
			store.GetInDailyGift = Off(B.Image("GetInDailyGift", holder));
			B.Text("GetInDailyGiftText", store.GetInDailyGift.transform);
			var models = Ui("CharacterModels", holder);
			// The same CharacterModels object is stored on StoreCharacters and used below as the
			// parent of every Character's model, so the component and the characters share one
			// holder.
			B.Set(store, "animatedCharacters", models);
			var back = B.Button("StoreBack", holder, menu.CharStoreBack);
			((RectTransform)back.transform).sizeDelta = new Vector2(100, 100);
			parts.back = back.gameObject.AddComponent<SLayout>();

			// The ScrollPositionController, ScrollView and CellMaker sit on one object. The B.Set
			// calls below give the view the controller, the maker, the cell template and the
			// container, and give the maker the view back, so the references run both ways.
			var view = Ui("ScrollView", holder);
			var scroll = parts.scroll = view.AddComponent<ScrollPositionController>();
			var scrollView = view.AddComponent<ScrollView>();
			var maker = view.AddComponent<CellMaker>();
			store.maker = maker;
			// There is a single cell template, which becomes the view's cellBase; its Animator,
			// Image, effect and particles are attached to it before it is handed over.
			var cell = Off(Ui("Cell", view.transform)).AddComponent<ScrollViewCell>();
			B.Set(cell, "animator", cell.gameObject.AddComponent<Animator>());
			cell.img = cell.gameObject.AddComponent<Image>();
			B.Set(cell, "effect", Off(Ui("CellEffect", cell.transform)));
			B.Set(cell, "EpicGlow", Particles("CellEpicGlow", cell.transform));
			B.Set(cell, "EpicEffect", Particles("CellEpicEffect", cell.transform));
			B.Set(scrollView, "scrollPositionController", scroll);
			B.Set(scrollView, "maker", maker);
			B.Set(scrollView, "cellBase", cell.gameObject);
			B.Set(scrollView, "cellContainer", Ui("Cells", view.transform).transform);
			B.Set(maker, "scrollView", scrollView);

			var characters = Ui("Characters", holder).transform;
			// Each array element is applied with FromJsonOverwrite to two fresh ScriptableObjects,
			// so one JSON object carries the fields of both CharacterStoreData and
			// CharacterObject. A field the entry lacks keeps the new instance's default.
			// Characters enter maker.all in the file's order.
			foreach (var entry in JArray.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "Scenes/Menu/CharacterStore.json"))))
			{
				var storeData = ScriptableObject.CreateInstance<CharacterStoreData>();
				var data = ScriptableObject.CreateInstance<CharacterObject>();
				JsonUtility.FromJsonOverwrite(entry.ToString(), storeData);
				JsonUtility.FromJsonOverwrite(entry.ToString(), data);
				// The Character object takes data.GetName() as its name, and its model under
				// CharacterModels gets the same name plus "Model"; two entries with one name give
				// two objects with that name.
				var character = B.Add<Character>(data.GetName(), characters);
				character.storeData = storeData;
				character.data = data;
				character.current = Off(Ui(data.GetName() + "Model", models.transform));
				B.Set(character, "lockedSprite", B.Blank<Sprite>());
				B.Set(character, "unlockedSprite", B.Blank<Sprite>());
				B.Set(character, "coins", coins);
				B.Set(character, "souls", souls);
				maker.all.Add(character);
			}
			return parts;
		}

		/// <summary>The store's animations: closed (scaled to nothing) at first and on Deactivate, open on Activate.</summary>
		static RuntimeAnimatorController StoreAnimation()
		{
			var closed = new AnimationClip { name = "StoreClosed", m_LocalScale = Vector3.zero };
			var open = new AnimationClip { name = "StoreOpen", m_LocalScale = Vector3.one };
			var controller = B.Blank<RuntimeAnimatorController>();
			controller.m_Clips = new[] { closed, open };
			controller.m_Transitions[Animator.StringToHash("Activate")] = open;
			controller.m_Transitions[Animator.StringToHash("Deactivate")] = closed;
			return controller;
		}
	}
}
