# Stand-in for the bzr-xmloutput plugin (outside code that can't be had for Breezy): adds "--xml" to
# "log" with what the Bazaar trigger runs, "log LOCATION --xml -v -r date:YYYY-MM-DD,HH:MM:SS..",
# answered as <logs><log> entries (revno, committer, message, affected-files) for the mainline
# revisions committed at or after that date, oldest first. Load with BRZ_PLUGIN_PATH=<this folder's parent>.
"""XML output for log."""

import datetime
from xml.sax.saxutils import escape

from breezy import commands, option, revision as _mod_revision
from breezy.branch import Branch
from breezy.builtins import cmd_log as _cmd_log


class cmd_log(_cmd_log):
    __doc__ = _cmd_log.__doc__
    takes_options = _cmd_log.takes_options + [option.Option('xml', help='Show the log as XML.')]

    def run(self, file_list=None, revision=None, xml=False, **kwargs):
        if not xml:
            return _cmd_log.run(self, file_list=file_list, revision=revision, **kwargs)
        branch = Branch.open_containing(file_list[0] if file_list else '.')[0]
        since = None
        if revision and revision[0].spec is not None:
            since = datetime.datetime.strptime(revision[0].spec.replace('T', ','), '%Y-%m-%d,%H:%M:%S').timestamp()
        entries = []
        with branch.lock_read():
            repository = branch.repository
            for revid in repository.get_graph().iter_lefthand_ancestry(branch.last_revision(), (_mod_revision.NULL_REVISION,)):
                rev = repository.get_revision(revid)
                if since is not None and rev.timestamp < since:
                    break
                delta = repository.get_revision_delta(revid)
                files = ''.join('<%s>%s</%s>' % (kind, ''.join('<file>%s</file>' % escape(c.path[1] or c.path[0]) for c in changes), kind)
                                for kind, changes in (('added', delta.added), ('removed', delta.removed),
                                                      ('renamed', delta.renamed), ('modified', delta.modified)) if changes)
                entries.insert(0, '<log><revno>%d</revno><committer>%s</committer><timestamp>%s</timestamp>'
                                  '<message>%s</message><affected-files>%s</affected-files></log>'
                               % (branch.revision_id_to_revno(revid), escape(rev.committer),
                                  datetime.datetime.fromtimestamp(rev.timestamp).isoformat(), escape(rev.message), files))
        self.outf.write('<?xml version="1.0" encoding="UTF-8"?><logs>%s</logs>\n' % ''.join(entries))


commands.register_command(cmd_log, decorate=True)
