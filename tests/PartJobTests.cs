/*
 * Tests the parts the scenes use, one by one, on objects and data each test builds itself, with
 * the engine loop stepped by Wait. The covered parts are table patches from a password-locked zip,
 * message stacking, pooled spawning, building numbering and growth, camera targets and aspect,
 * mesh and texture batching, and the progress bar cutoff. Objects that start components in Awake
 * or Start are built inactive and then switched on, so their fields are filled in before those
 * methods run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a part the scenes use (jobs 24 to 30), driven through the engine loop on data the test
/// makes, as Unity would drive it.
/// </summary>
public class PartJobTests
{
	/// <summary>A patch: a zip locked with the game's password, holding table files.</summary>
	public static byte[] Patch(params string[] nameAndText)
	{
		// Arguments come in name and text pairs, so an odd count fails at the missing text. Each
		// entry is written as UTF-8. ToArray is called only after the zip stream is disposed,
		// because disposing finishes the archive. MemoryStream.ToArray still works once the stream
		// is closed.
		using (MemoryStream memory = new MemoryStream())
		{
			using (ZipOutputStream zip = new ZipOutputStream(memory))
			{
				zip.Password = "1234";
				for (int i = 0; i < nameAndText.Length; i += 2)
				{
					zip.PutNextEntry(new ZipEntry(nameAndText[i]));
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(nameAndText[i + 1]);
					zip.Write(bytes, 0, bytes.Length);
				}
			}
			return memory.ToArray();
		}
	}

	[Fact]
	public void TablePatch_ReplacesTheTablesInTheZip_AndKeepsTheOthers()
	{
		using (Play p = new Play())
		{
			// The patched Basic table replaces the old one entirely, so a key missing from it
			// reads as empty. The city level table is not in the zip, so its top level stays at
			// 42.
			TableManager.Instance.LoadPatchData(Patch("Basic.txt", "IDX\tValue\r\nAuto_KeepTime\t99\r\n"));
			Assert.Equal("99", TableManager.Instance.GetBasic("Auto_KeepTime"));
			Assert.Equal(string.Empty, TableManager.Instance.GetBasic("Auto_ClickPerSecond"));
			Assert.Equal(42, TableManager.Instance.GetMaxCityLevel().Idx);
		}
	}

	[Fact]
	public void Messages_PopOnTopOfEachOther_AndCloseFromTheTop()
	{
		using (Play p = new Play())
		{
			// The manager starts with two pooled messages. An empty title falls back to Message.
			// The later pop sits on top at depth 102, and only it shows Cancel because it passed
			// true.
			MessageManager messages = MessageManager.Instance;
			Assert.Equal(2, messages.transform.childCount);
			UIMessage first = messages.PopOn("", "one");
			UIMessage second = messages.PopOn("Title", "two", null, true);
			Assert.NotSame(first, second);
			Assert.Equal("Message", first.m_UILabelMessageTitle.text);
			Assert.Equal("two", second.m_UILabelMessage.text);
			Assert.Equal(102, second.m_UIPannel.depth);
			Assert.True(second.m_UIButtonMessageCancel.activeSelf);
			Assert.False(first.m_UIButtonMessageCancel.activeSelf);

			// Closing from the top hides the second message first. After OK closes the first,
			// nothing is open and a further close returns false. A new pop reuses the first
			// object, and the pool still holds two entries.
			Assert.True(messages.OnClosePopMaxDepth());
			Assert.False(second.m_IsPopOn);
			Assert.True(first.m_IsPopOn);
			EventDelegate.Execute(first.m_UIButtonMessageOK.GetComponent<UIButton>().onClick);
			Assert.False(messages.IsOnMessagePop());
			Assert.False(messages.OnClosePopMaxDepth());
			Assert.False(first.gameObject.activeSelf);

			Assert.Same(first, messages.PopOn("", "three"));
			Assert.Equal(2, SpawnManager.Instance.GetComponents<SpawnPool>().Single(pool => pool.m_SpawnSort == "Message").m_SpanwInfoList.Count);
		}
	}

	[Fact]
	public void SpawnPool_HandsOutPooledObjects_TakesThemBack_AndDestroysCopies()
	{
		using (Play p = new Play())
		{
			SpawnManager pool = SpawnManager.Instance;
			Transform parent = new GameObject("Parent").transform;
			// Create makes three inactive copies under the parent. A second Create for the same
			// key adds nothing.
			List<Transform> made = pool.Create(3, "UI", "UICoinLabel", "UI", parent);
			Assert.Equal(3, made.Count);
			Assert.All(made, t => Assert.False(t.gameObject.activeSelf));
			Assert.Empty(pool.Create(3, "UI", "UICoinLabel", "UI", parent));

			// Spawn hands out copies in creation order. A despawned copy is inactive, is refused a
			// second DeSpawn and is the next one handed out.
			Transform first = pool.Spawn("UI", "UICoinLabel", "UI", parent);
			Assert.Same(made[0], first);
			Assert.True(first.gameObject.activeSelf);
			Assert.True(pool.IsSapwn("UI", first));
			Assert.Same(made[1], pool.Spawn("UI", "UICoinLabel", "UI", parent));

			Assert.True(pool.DeSpawn("UI", first));
			Assert.False(first.gameObject.activeSelf);
			Assert.False(pool.IsSapwn("UI", first));
			Assert.False(pool.DeSpawn("UI", first));
			Assert.Same(first, pool.Spawn("UI", "UICoinLabel", "UI", parent));

			// With 1 as the count, Destroy keeps only made[0], the one spawned, and destroys the
			// other two. Unity's overloaded == is used because destroyed objects compare equal to
			// null.
			pool.Destroy("UI", first, 1);
			Assert.True(made[0] != null);
			Assert.True(made[1] == null && made[2] == null);
			Assert.True(pool.IsSapwn("UI", first));

			// A virtual pool entry can be loaded once; the second load returns null.
			pool.VirtualAddPool("Extra", parent);
			Assert.Same(parent, pool.VirtualLoadPool("Extra"));
			Assert.Null(pool.VirtualLoadPool("Extra"));
		}
	}

	[Fact]
	public void CityBlocks_NumberTheirBuildingsAcrossBlocks_AndABuildingGrowsToItsScale()
	{
		using (Play p = new Play())
		{
			BlockManager city = new GameObject("City").AddComponent<BlockManager>();
			// Blocks of 3 and 2 buildings are numbered straight through, so the last number is 5
			// and the second block's first grade is 3 + 1 = 4. Every building is given scale (1,
			// 3, 1) as its target.
			foreach (int count in new[] { 3, 2 })
			{
				Block block = Engine.Placeholder("Block", city.transform).AddComponent<Block>();
				block.m_BuilingList = new List<Building>();
				for (int i = 0; i < count; i++)
					Engine.Placeholder("Building", block.m_BuildingGroupParent.transform).AddComponent<Building>().transform.localScale = new Vector3(1f, 3f, 1f);
				city.m_BlockList.Add(block);
			}
			city.SetBlock();
			Assert.Equal(5, city.m_LastNumber);
			Assert.Equal(4, city.m_BlockList[1].m_FirstBuildGrade);
			Assert.Equal("Building 5", city.m_BlockList[1].m_BuilingList[1].name);

			// Init hides the building and flattens its y scale to 0. GrowUpBuilding then raises
			// the scale so that it lies partway after 1 second and reaches the full (1, 3, 1) by
			// 3.1 seconds.
			city.m_BlockList[1].Init();
			Building building = city.m_BlockList[1].m_BuilingList[1];
			Assert.False(building.gameObject.activeSelf);
			Assert.Equal(0f, building.transform.localScale.y);
			building.SetActive(true);
			building.GrowUpBuilding();
			p.Wait(1);
			Assert.InRange(building.transform.localScale.y, 0.1f, 2.9f);
			p.Wait(2.1f);
			Assert.Equal(new Vector3(1f, 3f, 1f), building.transform.localScale);
		}
	}

	[Fact]
	public void Camera_TargetsItsMovePoints_AndTheAspectScriptLetterboxes()
	{
		using (Play p = new Play())
		{
			// The rig is built inactive so that its camera and move points are set before it
			// starts. SetTarget takes 1-based numbers: 2 is accepted and 3 is refused with two
			// points.
			Screen.width = 768;
			Screen.height = 1024;
			GameObject rig = new GameObject("Camera");
			rig.SetActive(false);
			CameraController controller = rig.AddComponent<CameraController>();
			controller.m_Camera = rig.AddComponent<Camera>();
			controller.m_CameraMovePoint = new List<Transform> { new GameObject("P1").transform, new GameObject("P2").transform };
			controller.m_CameraMovePoint[1].position = new Vector3(0f, 4f, -9f);
			rig.SetActive(true);
			Assert.Equal(1.4f, controller.m_CameraMovePoint[0].localScale.x, 3);

			Assert.False(controller.SetTarget(3));
			Assert.True(controller.SetTarget(2));
			controller.SetCameraPos();
			Assert.Equal(new Vector3(0f, 4f, -9f), rig.transform.position);

			// On a 768 by 1024 screen, aspect 0.75, a 9:16 target of 0.5625 gives width 0.5625 /
			// 0.75 = 0.75. That width is centred at x = (1 - 0.75) / 2 = 0.125, with the full
			// height kept.
			ControllingCameraAspectScript aspect = rig.AddComponent<ControllingCameraAspectScript>();
			aspect.m_Xratio = 9f;
			aspect.m_Yratio = 16f;
			p.Wait(Program.Frame);
			Assert.Equal(0.75f, controller.m_Camera.rect.width, 3);
			Assert.Equal(0.125f, controller.m_Camera.rect.x, 3);
			Assert.Equal(1f, controller.m_Camera.rect.height);
		}
	}

	/// <summary>
	/// A single triangle with its own uv, used as a minimal mesh piece.
	/// </summary>
	private static Mesh Quad()
	{
		return new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) }, uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0.5f, 0.5f) }, triangles = new[] { 0, 1, 2 } };
	}

	private static GameObject Piece(string name, Transform parent, Material material, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		go.AddComponent<MeshFilter>().sharedMesh = Quad();
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go;
	}

	[Fact]
	public void MeshBatching_MergesChildMeshesPerMaterial_AndPacksTexturesIntoOneAtlas()
	{
		using (Play p = new Play())
		{
			// A and B share the wall material and C has the roof material, so batching yields one
			// combined mesh per material, two in all. Vertices are in world space: A's vertex (1,
			// 0, 0) at position (5, 0, 0) becomes (6, 0, 0). B's indices are offset by 3, giving 0
			// to 5.
			GameObject street = new GameObject("Street");
			street.SetActive(false);
			Material wall = new Material("Wall"), roof = new Material("Roof");
			Piece("A", street.transform, wall, new Vector3(5, 0, 0));
			Piece("B", street.transform, wall, new Vector3(0, 2, 0));
			Piece("C", street.transform, roof, Vector3.zero);
			street.AddComponent<CombineChildren>();
			street.SetActive(true);
			p.Wait(Program.Frame);
			MeshFilter[] combined = street.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh").ToArray();
			Assert.Equal(2, combined.Length);
			Mesh walls = combined.Single(f => f.GetComponent<MeshRenderer>().sharedMaterial == wall).sharedMesh;
			Assert.Equal(6, walls.vertices.Length);
			Assert.Equal(new Vector3(6, 0, 0), walls.vertices[1]);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, walls.triangles);

			// Two 2 by 2 textures pack side by side into an atlas 4 wide, red on the left and blue
			// on the right. The blue quad's centre uv 0.5 maps to 0.5 + 0.5 * 0.5 = 0.75 across.
			// Its vertex at z = 3 keeps its position, and the source renderers are disabled.
			Texture2D red = new Texture2D(2, 2), blue = new Texture2D(2, 2);
			red.SetPixels(Enumerable.Repeat(new Color(1, 0, 0), 4).ToArray());
			blue.SetPixels(Enumerable.Repeat(new Color(0, 0, 1), 4).ToArray());
			GameObject first = Piece("First", null, new Material("M1") { mainTexture = red }, Vector3.zero);
			GameObject second = Piece("Second", null, new Material("M2") { mainTexture = blue }, new Vector3(0, 0, 3));
			first.isStatic = second.isStatic = true;
			GameObject batch = new GameObject("Batch");
			batch.SetActive(false);
			batch.AddComponent<CombineMeshesAndTextures>().objectsToCombine = new[] { first, second };
			batch.SetActive(true);
			p.Wait(Program.Frame);
			Texture2D atlas = (Texture2D)batch.GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
			Assert.Equal(4, atlas.width);
			Assert.Equal(new Color(1, 0, 0), atlas.GetPixel(0, 0));
			Assert.Equal(new Color(0, 0, 1), atlas.GetPixel(3, 1));
			Mesh merged = batch.GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(6, merged.vertices.Length);
			Assert.Equal(new Vector3(0, 0, 3), merged.vertices[3]);
			Assert.Equal(new Vector2(0.75f, 0.25f), merged.uv[5]);
			Assert.False(first.GetComponent<MeshRenderer>().enabled);
		}
	}

	[Fact]
	public void ProgressBar_CutoffFollowsThePointerAcrossTheScreen()
	{
		using (Play p = new Play())
		{
			GameObject bar = new GameObject("Bar");
			bar.AddComponent<MeshRenderer>().sharedMaterial = new Material("Dialog");
			bar.AddComponent<ProgressBar>();
			// With the pointer three quarters across the screen, the _Cuttoff value becomes 0.75
			// after one frame.
			Input.mousePosition = new Vector3(Screen.width * 0.75f, 0f, 0f);
			p.Wait(Program.Frame);
			Assert.Equal(0.75f, bar.GetComponent<Renderer>().material.GetFloat("_Cuttoff"), 3);
		}
	}
}
