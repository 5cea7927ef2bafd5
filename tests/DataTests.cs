/*
 * Checks that stored data survives: LocalSaveService settings are written and read back after its
 * static setup is rerun, and a dy_material row inserted through LocalDataService is found again by
 * its st_id.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DataTests
{
	[Fact]
	public void LocalSettingsSurviveARestart()
	{
		Play.Fresh();
		// With the save file gone, the rerun starts from defaults, where MusicLock is false.
		File.Delete(Path.Combine(Application.persistentDataPath, "LocalSave"));
		Play.Rerun(typeof(LocalSaveService));
		Assert.False(LocalSaveService.MusicLock);

		LocalSaveService.MusicLock = true;
		LocalSaveService.SoundLock = true;
		LocalSaveService.LastGetTime = "2026-12-01 08:00:00";
		Play.Rerun(typeof(LocalSaveService));
		Assert.True(LocalSaveService.MusicLock);
		Assert.True(LocalSaveService.SoundLock);
		Assert.Equal("2026-12-01 08:00:00", LocalSaveService.LastGetTime);
	}

	[Fact]
	public void MaterialsAreFoundByTheirMaterialId()
	{
		Play.Fresh();
		// The delete first leaves the inserted row as the only one with st_id 3.
		LocalDataDAO.ExecuteScripts("delete from dy_material where st_id = '3'", DataBaseName.staticdb);
		LocalDataService.InsertDyMaterial(new DyMaterial { st_id = 3, num = 7 });
		var found = LocalDataService.GetDyMaterialByStId(3);
		Assert.Equal(3, found.st_id);
		Assert.Equal(7, found.num);
	}
}
