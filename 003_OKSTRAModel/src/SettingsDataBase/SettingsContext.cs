/*
 * Gives EF Core access to a SQLite database at the path passed to the constructor. The database
 * has a table of states and a table of their catalogue entries.
 */
using Microsoft.EntityFrameworkCore;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using System.Windows;

namespace OKSTRA.Model.SettingsDataBase
{
    public class SettingsContext : DbContext
    {
        public DbSet<StateData> StatesData { get; set; }
        public DbSet<SettingData> FachData { get; set; }
        public string DbPath { get; }

        public SettingsContext(string dbPath)
            => DbPath = dbPath;

        protected override void OnConfiguring(DbContextOptionsBuilder options)
            => options.UseSqlite($"Data Source={DbPath}");


        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
        }

        /// <summary>
        /// If a set is null, this returns an empty query instead, so callers can always enumerate
        /// the result.
        /// </summary>
        public IQueryable<StateData> GetSortedStatesData()
            => StatesData?.OrderBy(state => state.Name) ?? Enumerable.Empty<StateData>().AsQueryable();
        public IQueryable<SettingData> GetSortedFachData()
            => FachData?.OrderBy(fach => fach.Name) ?? Enumerable.Empty<SettingData>().AsQueryable();
    }
}
