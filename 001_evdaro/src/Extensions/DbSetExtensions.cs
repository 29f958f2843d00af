/*
 * Returns the first entity that matches the filter, or builds one with the factory and adds it to
 * the set without saving.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace evdaro.Extensions;

public static class DbSetExtensions
{
    public static async Task<T> GetOrAddAsync<T>(this DbSet<T> lst, Expression<Func<T, bool>> filter, Func<T> create) where T : class
    {
        var obj = await lst.FirstOrDefaultAsync(filter);
        
        if (obj == null)
        {
            obj = create();
            // The query doesn't see added entities that aren't saved yet, so SaveChanges has to
            // run between calls with the same filter.
            lst.Add(obj);
        }
        return obj;
    }
    
}
